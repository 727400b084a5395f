using System;

namespace Marlboro.Shop
{
	// A product the server lists for sale now.
	[Serializable]
	public class ShopProductData
	{
		public int productId;
	}
}
