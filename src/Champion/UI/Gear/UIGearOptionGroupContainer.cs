/*
 * Picks which of several option containers shows a gear's stats: the FIXED container when the gear
 * has a fixed option, and the RANDOM one otherwise. The choice is mirrored on the toggle. Only the
 * chosen container is filled; the others keep whatever they showed before.
 */
namespace Champion.UI.Gear
{
	using System.Collections.Generic;
	using UnityEngine;

	using Marlboro.GameItem;

	public class UIGearOptionGroupContainer : MonoBehaviour
	{
		[SerializeField]
		private UIToggle toggleFixed;

		public bool Fixed { get { return toggleFixed != null && toggleFixed.value; } }

		[SerializeField]
		private UIGearOptionContainer[] containers;

		private Dictionary<GearOptionGroupType, UIGearOptionContainer> groupTable;

		private GearOptionGroupType GetGroupType(GearItem gear)
		{
			if ((gear != null) && (gear.FixedOption != null))
			{
				return GearOptionGroupType.FIXED;
			}
			return GearOptionGroupType.RANDOM;
		}

		private GearOptionGroupType GetGroupType(GearItemData gearData)
		{
			if (global::GearOptionTable.FindOption(gearData, GearOptionGroupType.FIXED) != null)
			{
				return GearOptionGroupType.FIXED;
			}
			return GearOptionGroupType.RANDOM;
		}

		private UIGearOptionContainer GetContainer(GearOptionGroupType type)
		{
			// Built lazily on first use from the serialized containers and keyed by each
			// container's Group; if two containers share a group, the later one wins.
			if (groupTable == null)
			{
				groupTable = new Dictionary<GearOptionGroupType, UIGearOptionContainer>();
				foreach (UIGearOptionContainer container in containers)
				{
					groupTable[container.Group] = container;
				}
			}

			UIGearOptionContainer result = null;
			// Returns null when no container was assigned for the type, in which case Set updates
			// nothing.
			groupTable.TryGetValue(type, out result);
			return result;
		}

		private void SetGroupType(GearOptionGroupType type)
		{
			if (toggleFixed != null)
			{
				toggleFixed.value = type == GearOptionGroupType.FIXED;
			}
		}

		public void Set(GearItemData gearData)
		{
			GearOptionGroupType type = GetGroupType(gearData);
			SetGroupType(type);

			UIGearOptionContainer container = GetContainer(type);
			if (container != null)
			{
				container.Set(gearData);
			}
		}

		public void Set(GearItem gear)
		{
			// A null gear falls back to level 1 and, through GetGroupType, to the RANDOM group.
			int level = ((gear != null) ? gear.level : 1);
			Set(gear, level);
		}

		public void Set(GearItem gear, int level)
		{
			GearOptionGroupType type = GetGroupType(gear);
			SetGroupType(type);

			UIGearOptionContainer container = GetContainer(type);
			if (container != null)
			{
				container.Set(gear, level);
			}
		}
	}
}
