namespace Marlboro.GameItem
{
	// The gears by item id.
	public class GearItemTable : Marlboro.Xml.BaseTable<int, GearItemData, GearItemContainer, GearItemTable>
	{
	}
}
