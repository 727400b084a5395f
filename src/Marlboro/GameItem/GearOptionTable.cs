/*
 * Serves gear options by id through the base table and adds two indexes that OnLoad rebuilds on
 * each load. The first maps a group id to the group's options, keyed by option id. The second maps
 * an option type to its strings. Both lookups and the string getters return an empty result or
 * null when a key is absent.
 */
using System.Collections.Generic;

namespace Marlboro.GameItem
{
	// The gear options by id, by group, and the strings of each option type.
	public class GearOptionTable : global::BaseTable<int, GearOption, GearOptionContainer, GearOptionTable>
	{
		private readonly Dictionary<int, Dictionary<int, GearOption>> groups = new Dictionary<int, Dictionary<int, GearOption>>();
		private readonly Dictionary<GearOptionType, GearOptionTypeData> types = new Dictionary<GearOptionType, GearOptionTypeData>();

		protected override void OnLoad(GearOptionContainer loaded)
		{
			// Both maps are cleared first, so a reload keeps no groups or types from an earlier
			// table.
			groups.Clear();
			types.Clear();
			base.OnLoad(loaded);
			// Runs after base.OnLoad and groups whatever Items then holds. If two rows share an ID
			// within a group, the later one replaces the earlier.
			foreach (GearOption option in Items.Values)
			{
				Dictionary<int, GearOption> group;
				if (!groups.TryGetValue(option.GroupID, out group))
				{
					group = new Dictionary<int, GearOption>();
					groups[option.GroupID] = group;
				}
				group[option.ID] = option;
			}
			// When the container is null, no type strings are loaded and every name or description
			// getter returns null.
			if (loaded != null)
			{
				foreach (GearOptionTypeData data in loaded.types)
				{
					types[data.type] = data;
				}
			}
		}

		// The options of a group, by id; empty for a group the table lacks.
		public Dictionary<int, GearOption> GetOptionGroup(int groupID)
		{
			Dictionary<int, GearOption> group;
			// A missing group gets a new empty dictionary each call. A found group is the table's
			// own dictionary, so changing it changes the index.
			return groups.TryGetValue(groupID, out group) ? group : new Dictionary<int, GearOption>();
		}

		// Every option of the group is of the group type.
		public bool CheckOptionGroupType(int groupID, GearOptionGroupType type)
		{
			Dictionary<int, GearOption> group = GetOptionGroup(groupID);
			// An unknown or empty group returns false, not vacuously true.
			if (group.Count == 0)
			{
				return false;
			}
			foreach (GearOption option in group.Values)
			{
				if (option.GroupType != type)
				{
					return false;
				}
			}
			return true;
		}

		private GearOptionTypeData GetTypeData(GearOptionType type)
		{
			GearOptionTypeData data;
			types.TryGetValue(type, out data);
			return data;
		}

		public string GetOptionName(GearOptionType type)
		{
			GearOptionTypeData data = GetTypeData(type);
			return data != null ? data.nameID : null;
		}

		public string GetOptionDetailDesc(GearOptionType type)
		{
			GearOptionTypeData data = GetTypeData(type);
			return data != null ? data.detailDescID : null;
		}

		public string GetOptionValueDesc(GearOptionType type)
		{
			GearOptionTypeData data = GetTypeData(type);
			return data != null ? data.valueDescID : null;
		}
	}
}
