using System.Collections.Generic;

namespace Marlboro.Shop
{
	// The choices of the CRM packs by id.
	public class CRMOptionTable : global::BaseTable<int, SelectCRMOptionData, CRMOptionContainer, CRMOptionTable>
	{
		public List<SelectCRMOptionData> GetSelectCRMData(int group)
		{
			List<SelectCRMOptionData> list = FindAll(d => d.group == group);
			list.Sort((a, b) => a.id.CompareTo(b.id));
			return list;
		}
	}
}
