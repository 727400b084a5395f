using MaldivesUnity;
using Marlboro.Achievement;
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// A collection mission's items ("UIMissionCollectPopup", UIMissionListItem.OnDisableClick: a GLOVE_COLLECTING mission not
/// complete yet; ACHIEVE_VALUE, the collection's id in AchievementTable): each item of the collection by its name, marked
/// when the player has had it (MaldivesInventory.IsPurchasedItem, as the mission counts them), and how many of them;
/// OK closes it.
/// </summary>
public class UIMissionCollectPopup : UIPopupActivity
{
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private GameObject itemPrefab;

	[SerializeField]
	private UILabel progress;

	public override void OnCreate(Intent it)
	{
		int collectionId;
		int.TryParse(it.GetValue<string>("ACHIEVE_VALUE"), out collectionId);
		AchievementCollectData collection = AchievementTable.Instance.GetItemCollection(collectionId);
		if (collection == null)
		{
			return;
		}
		int had = 0;
		foreach (int itemId in collection.CollectList)
		{
			GameItemData data = GameItemTable.Instance.GetItemData(itemId);
			bool purchased = MaldivesInventory.IsPurchasedItem(itemId);
			GameObject row = NGUITools.AddChild(grid.gameObject, itemPrefab);
			row.SetActive(true);
			row.GetComponent<UILabel>().text = data != null ? StringTable.Instance.GetItem(data.nameID) : itemId.ToString();
			row.transform.Find("Owned").gameObject.SetActive(purchased);
			had += purchased ? 1 : 0;
		}
		grid.Reposition();
		progress.text = StringTable.Instance.Format("Popup_MissionGuide_MissionList_Progress_Color", had, collection.CollectList.Count);
	}

	public override void OnClose()
	{
	}
}
