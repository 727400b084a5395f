using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// A gear option: what it does (Type, Param), the group it is drawn from, its grade, and its value at each
	// level index, counted from 1 as the level (Values = "v1,v2,..."; an index past the last reads the last).
	// <Data ID="101" GroupID="10" GroupType="DEFAULT" Type="Stat" Param="0" Rarity="1" StringID="..." Weight="100" Values="1,2,3"/>
	public class GearOption
	{
		// What applying the option does to a target (a boxer) at a level index.
		public delegate void GearOptionFunc(object target, GearOption option, int level);

		[XmlKey]
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("GroupID")] public int GroupID;

		[XmlAttribute("GroupType")] public GearOptionGroupType GroupType;

		[XmlAttribute("Type")] public GearOptionType Type;

		[XmlAttribute("Param")] public string Param;

		[XmlAttribute("Rarity")] public int Rarity;

		[XmlAttribute("MaxRarity")] public int MaxRarity;

		[XmlAttribute("StringID")] public string StringID;

		[XmlAttribute("Weight")] public int OptionWeight;

		[XmlAttribute("Values")]
		public string _Values
		{
			get { return string.Join(",", OptionValues); }
			set
			{
				OptionValues = new List<int>();
				foreach (string part in XmlUtil.Split(value))
				{
					int v;
					if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
					{
						OptionValues.Add(v);
					}
				}
			}
		}

		[XmlIgnore] public List<int> OptionValues = new List<int>();

		private GearOptionFunc func;

		// Param as a number (a stat, a skill id...), when it is one.
		[XmlIgnore]
		public int? paramInt
		{
			get
			{
				int v;
				if (int.TryParse(Param, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
				{
					return v;
				}
				return null;
			}
		}

		[XmlIgnore]
		public int TypeID
		{
			get { return (int)Type; }
		}

		[XmlIgnore]
		public string TypeParam
		{
			get { return Param; }
		}

		// The top grade of its group (MaxRarity, or the grade itself when the row gives none).
		[XmlIgnore]
		public bool IsMaxRarity
		{
			get { return Rarity >= (MaxRarity > 0 ? MaxRarity : Rarity); }
		}

		[XmlIgnore]
		public int MaxLevelIndex
		{
			get { return OptionValues.Count; }
		}

		public void Init(GearOptionFunc optionFunc)
		{
			func = optionFunc;
		}

		// Applies the option's effect to a boxer at a level index.
		public void Apply(object target, int levelIndex)
		{
			if (func != null)
			{
				func(target, this, levelIndex);
			}
		}

		public int GetValueFromLevelIndex(int levelIndex)
		{
			if (OptionValues.Count == 0)
			{
				return 0;
			}
			return OptionValues[Math.Max(0, Math.Min(levelIndex, OptionValues.Count) - 1)];
		}

		// The value at a level (its level index).
		public int GetOptionValue(int level)
		{
			return GetValueFromLevelIndex(level);
		}

		public int GetOptionValueMaxLevel()
		{
			return GetValueFromLevelIndex(MaxLevelIndex);
		}

		// The id a gear keeps for the option.
		public static int MakeOptionId(GearOption option)
		{
			return option != null ? option.ID : 0;
		}
	}
}
