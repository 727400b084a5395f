using System.Collections.Generic;
using Marlboro.Shop;

namespace Marlboro.Bill
{
	// The products the store server sells, with their market ids.
	public class GetProductsResponse
	{
		public List<InAppPurchaseData> serverProductInfoList = new List<InAppPurchaseData>();
	}
}
