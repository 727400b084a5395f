using System;

namespace Marlboro.Shop
{
	// An order of an in-app product: which product and when.
	[Serializable]
	public class ShopOrderData
	{
		public string productId;
		public string orderId;
		public DateTime orderTime;
	}
}
