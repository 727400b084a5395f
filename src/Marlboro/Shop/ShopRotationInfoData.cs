using System;
using System.Collections.Generic;

namespace Marlboro.Shop
{
	// The rotation shop as the server sends it: the products on sale, how many of each were bought, and when
	// the purchases reset.
	[Serializable]
	public class ShopRotationInfoData
	{
		[Serializable]
		public class RotationItem
		{
			public int rotationProductId;
			public int rotationProductBuyCount;
		}

		public List<RotationItem> ROTATION_LIST = new List<RotationItem>();
		public DateTime PurchaseExpiredDateTime;

		public List<RotationItem> GetRotationDataList()
		{
			return ROTATION_LIST ?? new List<RotationItem>();
		}

		public List<ShopProductData> GetProductList()
		{
			List<ShopProductData> list = new List<ShopProductData>();
			foreach (RotationItem item in GetRotationDataList())
			{
				list.Add(new ShopProductData { productId = item.rotationProductId });
			}
			return list;
		}
	}
}
