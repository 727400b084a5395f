using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// The experience and price of a glove level-up step: <Data Key="1_3" Rarity="1" Level="3" Exp="120" Price="500"/>
	// (Key = "<rarity>_<level>").
	public class GearUpgradeItemData
	{
		[XmlKey]
		[XmlAttribute("Key")] public string key;
		[XmlAttribute("Rarity")] public int rarity;
		[XmlAttribute("Level")] public int level;
		[XmlAttribute("Exp")] public int exp;
		[XmlAttribute("Price")] public int price;
	}
}
