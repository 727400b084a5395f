namespace Marlboro.Advertisement
{
	// The ad placements by id, or by name.
	public class AdTable : global::BaseTable<int, AdUnitData, AdContainer, AdTable>
	{
		public AdUnitData Get(string name)
		{
			return FindOne(a => a.Name == name);
		}
	}
}
