using System;

namespace Marlboro.Bill
{
	// A product as the billing server lists it: its id, price, what it gives, and whether it is featured or giftable.
	[Serializable]
	public class BillGoodsInfo
	{
		public string ProductId;
		public string Price;
		public int GoodsAmount;
		public bool FamousItem;
		public bool Giftable;
	}
}
