namespace Champion.UI.Gear
{
	// The grade-up materials by id.
	public class GearMaterialTable : Marlboro.Xml.BaseTable<int, GearMaterialData, GearMaterialContainer, GearMaterialTable>
	{
	}
}
