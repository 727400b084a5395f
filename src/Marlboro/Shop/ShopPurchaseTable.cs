using System.Collections.Generic;

namespace Marlboro.Shop
{
	// Every product of the shop by product id.
	public class ShopPurchaseTable : Marlboro.Xml.BaseTable<int, ShopBaseData, ShopPurchaseContainer, ShopPurchaseTable>
	{
		public ShopBaseData GetPurchaseData(int productId)
		{
			return Get(productId);
		}

		public List<ShopBaseData> GetCategory(ShopCategory category)
		{
			return FindAll(p => p.category == category && p.used);
		}
	}
}
