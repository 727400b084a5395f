/*
 * Holds the three equipped super rich item ids, one per kind, with -1 marking an empty slot;
 * SetItem routes an item to its kind's slot, Get reads it back, and IsEquipSuperRich checks all
 * three.
 */
namespace Marlboro.SuperRich
{
	// The house, vehicle and staff a player has set up (SUPERRICH_SLOT; -1: none).
	public class SuperRichSlot
	{
		public int equipped_house_item_id = -1;
		public int equipped_vehicle_item_id = -1;
		public int equipped_staff_item_id = -1;

		public int Get(eSuperRichType type)
		{
			switch (type)
			{
				case eSuperRichType.HOUSE: return equipped_house_item_id;
				case eSuperRichType.VEHICLE: return equipped_vehicle_item_id;
				case eSuperRichType.STAFF: return equipped_staff_item_id;
				// The aliases Vehicle, car and Staff share the three values above, so only other
				// numbers reach here and read as empty.
				default: return -1;
			}
		}

		// Sets the item in the slot of its kind; false for no item.
		public bool SetItem(SuperRichData data)
		{
			if (data == null)
			{
				return false;
			}
			switch (data.Category)
			{
				// Overwrites whatever id the slot held; an unknown category leaves every slot
				// unchanged and returns false.
				case eSuperRichType.HOUSE: equipped_house_item_id = data.Id; return true;
				case eSuperRichType.VEHICLE: equipped_vehicle_item_id = data.Id; return true;
				case eSuperRichType.STAFF: equipped_staff_item_id = data.Id; return true;
				default: return false;
			}
		}

		public void copyTo(SuperRichSlot other)
		{
			if (other == null)
			{
				return;
			}
			other.equipped_house_item_id = equipped_house_item_id;
			other.equipped_vehicle_item_id = equipped_vehicle_item_id;
			other.equipped_staff_item_id = equipped_staff_item_id;
		}

		public bool IsEquipSuperRich(int itemId)
		{
			// The >= 0 test keeps -1 from matching an empty slot; the id is compared against all
			// three slots whatever its kind.
			return itemId >= 0 && (itemId == equipped_house_item_id || itemId == equipped_vehicle_item_id || itemId == equipped_staff_item_id);
		}
	}
}
