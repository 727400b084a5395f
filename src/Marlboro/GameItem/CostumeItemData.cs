using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// A costume row: <Data ID="2001" Category="Costume" NameID=".." Icon=".." CostumeType="Hair" Parts=".."
	// Rarity="1" Option="0" Dependency="0" SetType="0" Achievement="0" Active="true"/>.
	public class CostumeItemData : GameItemData
	{
		[XmlAttribute("CostumeType")] public CostumeType costumeType;
		[XmlAttribute("Parts")] public string partsName;
		[XmlAttribute("Rarity")] public int rarity;
		[XmlAttribute("Option")] public int optionID;
		[XmlAttribute("Dependency")] public int dependencyID;
		[XmlAttribute("SetType")] public int setType;
		[XmlAttribute("Achievement")] public int achievementID;
		[XmlAttribute("Active")] public bool IsActive = true;
	}
}
