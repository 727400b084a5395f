using System;

namespace Marlboro.Gacha
{
	// A discount on a gacha's sale (GachaIdx, SalesCount) until a time.
	[Serializable]
	public class GachaDiscountData
	{
		public int GachaIdx;
		public int SalesCount;
		public int DiscountPrice;
		public DateTime DiscountExpireDate;
	}
}
