namespace Marlboro.GameItem
{
	// The game-money products by product id.
	public class ShopItemTable : Marlboro.Xml.BaseTable<int, ShopItemData, ShopItemContainer, ShopItemTable>
	{
	}
}
