namespace Marlboro.Shop
{
	// The products' prices by product id.
	public class ShopTable : global::BaseTable<int, ShopData, ShopContainer, ShopTable>
	{
	}
}
