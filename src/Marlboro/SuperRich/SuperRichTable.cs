using System.Collections.Generic;

namespace Marlboro.SuperRich
{
	// The super rich items by id.
	public class SuperRichTable : Marlboro.Xml.BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>
	{
		public SuperRichData GetSuperRichData(int id)
		{
			return Get(id);
		}

		// The items of a kind, in id order.
		public List<SuperRichData> GetSuperRichData(eSuperRichType type)
		{
			List<SuperRichData> list = FindAll(data => data.Category == type);
			list.Sort((a, b) => a.Id.CompareTo(b.Id));
			return list;
		}
	}
}
