using System.Xml.Serialization;

namespace Marlboro.CostumeSet
{
	// An option a costume set gives: its effect (a gear option type) and its parameter (a stat, ...).
	public class CostumeSetOptionData
	{
		[XmlAttribute("Type")] public GearOptionType TypeID;
		[XmlAttribute("Param")] public int TypeParam;
		[XmlAttribute("Value")] public int value;
	}
}
