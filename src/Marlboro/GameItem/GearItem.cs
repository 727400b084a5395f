using System;
using System.Collections.Generic;
using UnityEngine;

namespace Marlboro.GameItem
{
	// A gear the player owns: its level and experience, and its options (the main one and up to four more, each
	// an option id with a level index). The main option's level index follows the gear's level.
	[Serializable]
	public class GearItem : GameItem, IComparable<GearItem>
	{
		public int level = 1;
		public int Exp;
		public bool NotMaterial;
		public int ChangedId;
		public int LimitBreak;

		public int MainOption_ID;
		public int Option1_ID;
		public int Option1_LvIdx;
		public int Option2_ID;
		public int Option2_LvIdx;
		public int Option3_ID;
		public int Option3_LvIdx;
		public int Option4_ID;
		public int Option4_LvIdx;

		public GameItemData itemData
		{
			get { return GetItemData(); }
		}

		private GearItemData GearData
		{
			get { return GearItemTable.Instance.Get(id); }
		}

		public int Rarity
		{
			get
			{
				GearItemData data = GearData;
				return data != null ? data.rarity : 0;
			}
		}

		public GearItemType GearType
		{
			get
			{
				GearItemData data = GearData;
				return data != null ? data.gearItemType : default(GearItemType);
			}
		}

		public int MaxLevel
		{
			get
			{
				GearItemData data = GearData;
				return data != null ? data.GetMaxLevel() : 1;
			}
		}

		public bool IsMaxLevel
		{
			get { return level >= this.GetGearCurMaxUpgradeLevel(); }
		}

		// The options the gear has, main first, in the order of its slots (ids the table lacks are left out).
		public List<GearOption> Options
		{
			get
			{
				List<GearOption> options = new List<GearOption>();
				foreach (int optionId in new int[] { MainOption_ID, Option1_ID, Option2_ID, Option3_ID, Option4_ID })
				{
					if (optionId == 0)
					{
						continue;
					}
					GearOption option = GearOptionTable.Instance.Get(optionId);
					if (option != null)
					{
						options.Add(option);
					}
				}
				return options;
			}
		}

		// The option of the fixed group, if the gear has one.
		public GearOption FixedOption
		{
			get
			{
				foreach (GearOption option in Options)
				{
					if (option.GroupType == GearOptionGroupType.FIXED || option.GroupType == GearOptionGroupType.Fix)
					{
						return option;
					}
				}
				return null;
			}
		}

		// The level index (from 1) the gear has the option at: the main option's is the gear's level.
		public int GetOptionLevelIndex(GearOption option)
		{
			if (option == null)
			{
				return 0;
			}
			if (option.ID == MainOption_ID)
			{
				return Mathf.Max(1, level);
			}
			if (option.ID == Option1_ID) return Option1_LvIdx;
			if (option.ID == Option2_ID) return Option2_LvIdx;
			if (option.ID == Option3_ID) return Option3_LvIdx;
			if (option.ID == Option4_ID) return Option4_LvIdx;
			return 0;
		}

		// The option's value on this gear.
		public int GetOptionValue(GearOption option)
		{
			return option != null ? option.GetValueFromLevelIndex(GetOptionLevelIndex(option)) : 0;
		}

		public GearItem Clone()
		{
			return (GearItem)MemberwiseClone();
		}

		// Better gear sorts after: higher grade, then higher level, then more experience.
		public int CompareTo(GearItem other)
		{
			if (other == null)
			{
				return 1;
			}
			int c = Rarity.CompareTo(other.Rarity);
			if (c != 0)
			{
				return c;
			}
			c = level.CompareTo(other.level);
			if (c != 0)
			{
				return c;
			}
			return Exp.CompareTo(other.Exp);
		}

		public Texture GetResourceIcon()
		{
			GearItemData data = GearData;
			return data != null ? data.GetResourceIcon() : null;
		}
	}
}
