using System.Collections.Generic;
using Marlboro.GameItem;

namespace Marlboro.Customize
{
	// The costumes offered when a boxer is made (faces, a new NPC's parts), by kind.
	public class CharacterCustomizeTable : Marlboro.Xml.BaseTable<int, CustomizeItemData, CustomizeContainer, CharacterCustomizeTable>
	{
		// The costumes of the kind, in id order.
		public List<CustomizeItemData> GetItem(CostumeType type)
		{
			List<CustomizeItemData> list = FindAll(data => data.type == type);
			list.Sort((a, b) => a.id.CompareTo(b.id));
			return list;
		}
	}
}
