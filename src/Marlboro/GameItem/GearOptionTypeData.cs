using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// The strings of an option type: <Data Type="Stat" NameID="..." DetailDescID="..." ValueDescID="..."/>.
	public class GearOptionTypeData
	{
		[XmlAttribute("Type")] public GearOptionType type;
		[XmlAttribute("NameID")] public string nameID;
		[XmlAttribute("DetailDescID")] public string detailDescID;
		[XmlAttribute("ValueDescID")] public string valueDescID;
	}
}
