/*
 * Describes one gear row as read from XML. Option group ids arrive as a single text attribute and
 * are kept as a list of ints. The top level either comes from the row itself or is worked out from
 * grade-based constants. The icon is loaded by path from Resources when it is asked for.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;
using Marlboro.Constants;

namespace Marlboro.GameItem
{
	// A gear (glove or armour) row: <Data ID="1001" Category="Gear" NameID=".." Icon=".." GearType="Glove"
	// MainOption="jab" Rarity="1" OptionGroups="10,20" Parts=".." GradeUpID="1002" .../>.
	public class GearItemData : GameItemData
	{
		[XmlAttribute("GearType")] public GearItemType gearItemType;
		[XmlAttribute("MainOption")] public MainOptionType mainOptionType;
		[XmlAttribute("MainOptionString")] public string mainOptionTypeString;
		[XmlAttribute("Rarity")] public int rarity;
		[XmlAttribute("Brand")] public int brandtype;
		[XmlAttribute("Parts")] public string partsName;
		[XmlAttribute("GradeUpID")] public int GradeUpID;
		[XmlAttribute("AcquisitionPath")] public string acquisitionPath;
		[XmlAttribute("Premium")] public PremiumGearType premiumGear;
		[XmlAttribute("DisableMaterial")] public int disableMaterial;
		[XmlAttribute("DisableUpgrade")] public int disableUpgrade;
		[XmlAttribute("DisableEquip")] public bool disableEquip;
		[XmlAttribute("HappyPoint")] public int HappyPointValue;
		[XmlAttribute("MaxLevel")] public int maxLevel;
		[XmlAttribute("VIPCollectID")] public int VIPCollectID;

		/// <summary>
		/// OptionGroupIDs is the list the rest of the code reads. This text form exists only for
		/// the XML: reading it rebuilds the list, and writing it joins the list with commas.
		/// </summary>
		[XmlAttribute("OptionGroups")]
		public string _OptionGroups
		{
			get { return string.Join(",", OptionGroupIDs); }
			set
			{
				// Assigning this text replaces the whole list rather than adding to it. Any part
				// from XmlUtil.Split that is not an integer is dropped quietly, so the text
				// written back can be shorter than the text read.
				OptionGroupIDs = new List<int>();
				foreach (string part in XmlUtil.Split(value))
				{
					int id;
					if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
					{
						OptionGroupIDs.Add(id);
					}
				}
			}
		}

		[XmlIgnore] public List<int> OptionGroupIDs = new List<int>();

		[XmlArray("UpgradeMaterials"), XmlArrayItem("Material", typeof(Champion.UI.Gear.UpgradeMaterialData))]
		public List<Champion.UI.Gear.UpgradeMaterialData> UpgradeMaterials = new List<Champion.UI.Gear.UpgradeMaterialData>();

		// The top level: the row's MaxLevel, else ShopGear_MaxLevel_Default plus ShopGear_MaxLevel_PerRarity a grade above the first.
		public int GetMaxLevel()
		{
			// A MaxLevel above zero on the row wins over the constants.
			if (maxLevel > 0)
			{
				return maxLevel;
			}
			double byDefault;
			double perRarity;
			ConstantTable.Items.TryGetValue(ConstantsType.ShopGear_MaxLevel_Default, out byDefault);
			ConstantTable.Items.TryGetValue(ConstantsType.ShopGear_MaxLevel_PerRarity, out perRarity);
			// Grades below 1 are counted as 1, the cast truncates, and the result is never below
			// 1. For example, default 20 and per-grade 5 at grade 3 give 20 + 5 × 2 = 30; a
			// per-grade of 2.5 at grade 2 gives 22.5, which becomes 22.
			return Mathf.Max(1, (int)(byDefault + perRarity * Mathf.Max(0, rarity - 1)));
		}

		public Texture GetResourceIcon()
		{
			// With no icon name there is no load and null is returned; otherwise the result is
			// whatever Resources.Load gives for that path.
			return string.IsNullOrEmpty(iconName) ? null : Resources.Load<Texture>(iconName);
		}
	}
}
