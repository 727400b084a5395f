using Marlboro.GameItem;
using UnityEngine;

namespace Champion.UI.Gear
{
	/// <summary>
	/// The tooltip shown while a gear of a set is pressed: Show puts one tooltip (made once from its
	/// prefab) over the pressed object with the gear's card, above the panel it is in; Hide takes it
	/// away. The tooltip tells where the gear is obtained.
	/// </summary>
	public class UIGearTooltip : MonoBehaviour
	{
		private static readonly string PrefabPath = "Prefabs/UI/UIItems/UIGearToolTip";

		private static UIGearTooltip instance;

		[SerializeField]
		private UIGearItem gearItem;

		[SerializeField]
		private UILabel descLabel;	// where the gear is obtained

		public static void Show(Transform target, GearItemData data)
		{
			if (target == null || data == null)
			{
				return;
			}
			if (instance == null)
			{
				instance = GameObjectUtils.AttatchObject<UIGearTooltip>(target, ResourceManager.LoadPrefab(PrefabPath));
				if (instance == null)
				{
					return;
				}
			}

			instance.transform.parent = target;
			instance.transform.localPosition = Vector3.zero;
			UIPanel parentPanel = NGUITools.FindInParents<UIPanel>(target.gameObject);
			UIPanel panel = instance.GetComponent<UIPanel>();
			if (parentPanel != null && panel != null)
			{
				panel.depth = parentPanel.depth + 10;
			}

			if (instance.gearItem != null)
			{
				instance.gearItem.Set(data);
			}
			if (instance.descLabel != null)
			{
				instance.descLabel.text = Marlboro.StringTable.StringTable.Instance.GetItem(data.acquisitionPath);
			}
			instance.gameObject.SetActive(true);
		}

		public static void Hide()
		{
			if (instance != null)
			{
				instance.gameObject.SetActive(false);
			}
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}
	}
}
