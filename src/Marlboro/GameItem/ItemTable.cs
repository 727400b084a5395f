namespace Marlboro.GameItem
{
	// How items show when a box opens, by item id.
	public class ItemTable : global::BaseTable<int, GameItemInfo, ItemContainer, ItemTable>
	{
	}
}
