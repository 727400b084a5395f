using System.Collections.Generic;
using Champion.UI.Gear;
using Marlboro.GameItem;

namespace Marlboro.GearSet
{
	// The gear sets by id.
	public class GearSetTable : global::BaseTable<int, GearSetData, GearSetContainer, GearSetTable>
	{
		// The set an item is a piece of; null for an item of no set.
		public GearSetData Find(int itemId)
		{
			return FindOne(s => s.GetTargetCategory(itemId) != TargetCategory.NONE);
		}

		// The set of the season; null when none is.
		public GearSetData GetSeasonSet()
		{
			return FindOne(s => s.isSeason);
		}

		// The set the gears complete (every piece of it among them); null when they complete none.
		public GearSetItem GetGearSet(List<GearItem> gears)
		{
			if (gears == null)
			{
				return null;
			}
			foreach (GearSetData set in Items.Values)
			{
				if (set.GetTargetItems().Length > 0 && set.GetProgress(gears) >= 1f)
				{
					return new GearSetItem(set, gears);
				}
			}
			return null;
		}
	}
}
