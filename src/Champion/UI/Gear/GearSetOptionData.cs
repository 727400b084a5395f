using System.Xml.Serialization;

namespace Champion.UI.Gear
{
	// The options a gear set gives at a grade: <Options Rarity="1" IDs="501,502"/>.
	public class GearSetOptionData
	{
		[XmlAttribute("Rarity")] public int rarity;
		[XmlAttribute("IDs")] public string ids;
	}
}
