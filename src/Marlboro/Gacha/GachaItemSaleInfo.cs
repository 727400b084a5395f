using System;

namespace Marlboro.Gacha
{
	// One thing a gacha may give: its reward kind (as RewardItem.TYPE), id and amount.
	[Serializable]
	public class GachaItemSaleInfo
	{
		public string GameItemType;
		public int GameItemID;
		public int GameItemAmount;
	}
}
