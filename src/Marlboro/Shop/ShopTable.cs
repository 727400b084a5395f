namespace Marlboro.Shop
{
	// The products' prices by product id.
	public class ShopTable : Marlboro.Xml.BaseTable<int, ShopData, ShopContainer, ShopTable>
	{
	}
}
