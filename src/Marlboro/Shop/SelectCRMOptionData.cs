using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A choice inside a CRM pack: <Data ID="1" Group="10" PackageID="100" Name=".." Desc=".." Image=".."/>.
	public class SelectCRMOptionData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("Group")] public int group;
		[XmlAttribute("PackageID")] public int PackageID;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("Desc")] public string Desc;
		[XmlAttribute("Image")] public string Image;
	}
}
