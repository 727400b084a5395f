namespace Marlboro.GameItem
{
	// The game-money products by product id.
	public class ShopItemTable : global::BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>
	{
	}
}
