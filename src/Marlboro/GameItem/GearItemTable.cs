namespace Marlboro.GameItem
{
	// The gears by item id.
	public class GearItemTable : global::BaseTable<int, GearItemData, GearItemContainer, GearItemTable>
	{
	}
}
