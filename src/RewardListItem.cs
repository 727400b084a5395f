using Champion.UI;
using Marlboro.Rewards;
using UnityEngine;

/// <summary>
/// A reward of a reward list (the level-up popup's milestone rewards): its icon and amount. Create
/// makes one from the list item prefab under the parent.
/// </summary>
public class RewardListItem : MonoBehaviour
{
	[SerializeField]
	private UITexture icon;

	[SerializeField]
	private UILabel amountLabel;

	public RewardItem reward { get; private set; }

	public static RewardListItem Create(Transform parent, string prefabName, RewardItem rewardItem)
	{
		string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.LISTITEM, prefabName);
		RewardListItem item = GameObjectUtils.AttatchObject<RewardListItem>(parent, path);
		if (item != null)
		{
			item.Set(rewardItem);
		}
		return item;
	}

	public void Set(RewardItem rewardItem)
	{
		reward = rewardItem;
		if (icon != null)
		{
			icon.gameObject.SetActive(rewardItem != null);
			if (rewardItem != null)
			{
				icon.Set(rewardItem);
			}
		}
		if (amountLabel != null)
		{
			amountLabel.text = rewardItem != null ? MarlboroExtension.GetRewardText(rewardItem, false) : string.Empty;
		}
	}
}
