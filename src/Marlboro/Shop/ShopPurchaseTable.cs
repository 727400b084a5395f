using System.Collections.Generic;

namespace Marlboro.Shop
{
	// Every product of the shop by product id.
	public class ShopPurchaseTable : global::BaseTable<int, ShopBaseData, ShopPurchaseContainer, ShopPurchaseTable>
	{
		// The shop's categories in the order the in-app panel lists them.
		public List<ShopOrderData> orderList
		{
			get
			{
				List<ShopOrderData> list = Container != null ? new List<ShopOrderData>(Container.orders) : new List<ShopOrderData>();
				list.Sort((a, b) => a.order.CompareTo(b.order));
				return list;
			}
		}

		// A product of the shop or a CRM offer (CRMProductTable) by its product id.
		public ShopBaseData GetPurchaseData(int productId)
		{
			ShopBaseData data = Get(productId);
			return data ?? CRMProductTable.Instance.Get(productId);
		}

		public List<ShopBaseData> GetCategory(ShopCategory category)
		{
			return FindAll(p => p.category == category && p.used);
		}
	}
}
