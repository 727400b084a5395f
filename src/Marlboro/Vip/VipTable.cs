namespace Marlboro.Vip
{
	// The sponsors by id.
	public class VipTable : global::BaseTable<int, VipData, VipContainer, VipTable>
	{
	}
}
