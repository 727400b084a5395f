using System;

namespace Marlboro.Gacha
{
	// A gacha (draw) on sale as the server lists it: which gacha, how many draws for what price (PriceType "C"
	// cash, "G" gold, or PriceItemId an item), the bonus draws, whether it is discounted, shown and open, the
	// levels it is for, and its names and image.
	[Serializable]
	public class GachaPriceItem
	{
		public int GachaIdx;
		public int SalesCount;
		public int BonusSalesCount;
		public string PriceType;
		public int PriceAmount;
		public int PriceItemId;
		public bool IsDiscountSales;
		public bool isShow = true;
		public bool isEnable = true;
		public int UserMinLevel;
		public int UserMaxLevel;
		public string GachaName;
		public string GachaboxName;
		public string GachaShopImageUrl;

		// Whether a player of the level may draw it (a max of 0 has no upper bound).
		public bool IsForLevel(int level)
		{
			return level >= UserMinLevel && (UserMaxLevel <= 0 || level <= UserMaxLevel);
		}
	}
}
