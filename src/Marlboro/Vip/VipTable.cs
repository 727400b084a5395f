namespace Marlboro.Vip
{
	// The sponsors by id.
	public class VipTable : Marlboro.Xml.BaseTable<int, VipData, VipContainer, VipTable>
	{
	}
}
