using System.Collections.Generic;
using Marlboro.GameItem;

/// <summary>
/// What the glove shop's screens share: the gloves picked for selling (GloveSellList, emptied by
/// the screen that sells them) and the order the glove lists are shown in.
/// </summary>
public static class UIGloveManagePanel
{
	private static readonly List<GearItem> gloveSellList = new List<GearItem>();

	public static List<GearItem> GloveSellList
	{
		get { return gloveSellList; }
	}

	/// <summary>
	/// Sorts gloves for a list: higher grade first, then higher level, then by id (GRADE_DESC);
	/// the other orders choose which gloves a list shows (GameItemManager.GetGloveShopType) and
	/// list them the same way.
	/// </summary>
	public static void Sort(List<GearItem> list, UIGloveShopTap.eSortOrder order)
	{
		if (list == null)
		{
			return;
		}
		list.Sort((a, b) =>
		{
			if (a == null || b == null)
			{
				return (a == null ? 1 : 0) - (b == null ? 1 : 0);
			}
			if (a.Rarity != b.Rarity)
			{
				return b.Rarity.CompareTo(a.Rarity);
			}
			if (a.level != b.level)
			{
				return b.level.CompareTo(a.level);
			}
			return a.id.CompareTo(b.id);
		});
	}
}
