namespace Marlboro.Shop
{
	// The market ids of the products sold for money, by product id, or by a market product id.
	public class InAppPurchaseTable : global::BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>
	{
		public InAppPurchaseData Get(string marketProductId)
		{
			return FindOne(p => p.GooglePlay_InAppID == marketProductId || p.AppStore_InAppID == marketProductId);
		}
	}
}
