using System;
using Marlboro.GameItem;

namespace Marlboro.Experience
{
	// An item to put on, as the equip request sends it: its serial and its costume slot.
	[Serializable]
	public class EquipmentItemData
	{
		public long itemsn;
		public CostumeType itemType;
	}
}
