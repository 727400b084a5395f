namespace Marlboro.Shop
{
	// The market ids of the products sold for money, by product id.
	public class InAppPurchaseTable : Marlboro.Xml.BaseTable<int, InAppPurchaseData, InAppPurchaseContainer, InAppPurchaseTable>
	{
	}
}
