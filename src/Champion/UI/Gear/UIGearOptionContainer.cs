/*
 * Shows a fixed set of stat slots for one option group of a gear item, filling slot i with the
 * i-th option found. Set with a GearItem collects the item's options across every group type and
 * shows each at its own level. Set with GearItemData shows the default option, plus the fixed one,
 * at the item's maximum level. Both overloads then ask the grid or table to lay out again, and
 * slots beyond the number of options receive null, so they hide themselves.
 */
namespace Champion.UI.Gear
{
	using System.Collections.Generic;

	using UnityEngine;

	using Evdebex;
	using Marlboro.GameItem;

	public class UIGearOptionContainer : MonoBehaviour
	{
		[SerializeField]
		private GearOptionGroupType group;

		public GearOptionGroupType Group { get { return group; } }

		[SerializeField]
		private UIGearOption[] items;

		[SerializeField]
		private UIWidgetContainer container;

		private UIGearOption GetOptionItem(int index)
		{
			if ((items != null) && (0 <= index) && (index < items.Length))
			{
				return items[index];
			}
			return null;
		}

		public void Set(GearItem gearItem)
		{
			this.Set(gearItem, gearItem.level);
		}

		/// <summary>
		/// True only when the slot exists, is assigned and its object is active, which UIGearOption
		/// sets according to whether the slot holds an option.
		/// </summary>
		public bool IsShow(int index)
		{
			if ((items != null) && (index < items.Length))
			{
				UIGearOption option = items[index];
				return (option != null) && option.gameObject.activeSelf;
			}
			return false;
		}

		public int GetCount(bool includeInactive)
		{
			int count = 0;

			if (items != null)
			{
				foreach (UIGearOption item in items)
				{
					if (item == null)
						continue;

					if (includeInactive || item.gameObject.activeSelf)
					{
						++count;
					}
				}
			}

			return count;
		}

		private List<GearOption> GetGearOptions(GearItem gearItem)
		{
			if (gearItem == null)
			{
				return null;
			}

			List<GearOption> options = new List<GearOption>();
			// Options are appended group by group in enum order, so slot order follows that order;
			// groups with no options are skipped.
			foreach (GearOptionGroupType type in EnumUtil<GearOptionGroupType>.Instance.EnumValues)
			{
				GearOption[] array = global::GearOptionTable.FindOptions(gearItem, type);
				if ((array == null) || (array.Length == 0))
				{
					continue;
				}
				options.AddRange(array);
			}
			return options;
		}

		private List<GearOption> GetGearOptions(GearItemData gearData)
		{
			if (gearData == null)
			{
				return null;
			}

			List<GearOption> options = null;
			// Returns null when there is no default option; otherwise the default option comes
			// first, and the fixed option is added only when the default is not AWAKEN.
			GearOption defaultOption = global::GearOptionTable.FindOption(gearData, GearOptionGroupType.DEFAULT);
			if (defaultOption != null)
			{
				options = new List<GearOption>();
				options.Add(defaultOption);
				if (defaultOption.Type != GearOptionType.AWAKEN)
				{ // just single option type
					GearOption randomOption = global::GearOptionTable.FindOption(gearData, GearOptionGroupType.FIXED);
					if (randomOption != null)
					{
						options.Add(randomOption);
					}
				}
			}
			return options;
		}

		public void Set(GearItem gearItem, int gearLevel)
		{
			List<GearOption> options = GetGearOptions(gearItem);

			if (items != null)
			{
				for (int index = 0; index < items.Length; ++index)
				{
					UIGearOption item = items[index];
					if (item == null)
						continue;

					GearOption option = null;
					// Default-group options use the gear level clamped to 1..MaxLevel, so with
					// MaxLevel 10 a level of 0 becomes 1 and 15 becomes 10. Options in other
					// groups use the level the item stores for that option.
					int level = (gearItem != null) ? Mathf.Clamp(gearLevel, 1, gearItem.MaxLevel) : 0;
					if ((options != null) && (index < options.Count))
					{
						option = options[index];
						if ((option != null) && (option.GroupType != GearOptionGroupType.DEFAULT))
						{
							level = gearItem.GetOptionLevelIndex(option);
						}
					}
					item.Set(option, level);
				}
				this.Reposition();
			}
		}

		public void Set(GearItemData gearData)
		{
			int level = 0;
			List<GearOption> options = GetGearOptions(gearData);
			
			if (gearData != null)
			{
				// With null data the level stays 0 and GetGearOptions returns null, so every slot
				// is cleared.
				level = gearData.GetMaxLevel();
			}

			if (items != null)
			{
				for (int index = 0; index < items.Length; ++index)
				{
					UIGearOption item = items[index];
					if (item == null)
						continue;
					
					GearOption option = null;
					if ((options != null) && (index < options.Count))
					{
						option = options[index];
					}
					item.Set(option, level);
				}
				this.Reposition();
			}
		}

		private void Reposition()
		{
			if (container == null)
			{
				return;
			}

			// Only UIGrid and UITable containers are repositioned; any other container type is
			// left unchanged.
			UIGrid grid = container as UIGrid;
			if (grid != null)
			{
				grid.repositionNow = true;
				return;
			}

			UITable table = container as UITable;
			if (table != null)
			{
				table.repositionNow = true;
				return;
			}
		}
	}
}
