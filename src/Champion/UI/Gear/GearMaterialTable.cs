namespace Champion.UI.Gear
{
	// The grade-up materials by id.
	public class GearMaterialTable : global::BaseTable<int, GearMaterialData, GearMaterialContainer, GearMaterialTable>
	{
	}
}
