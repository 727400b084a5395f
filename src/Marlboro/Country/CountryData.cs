using System.Xml.Serialization;

namespace Marlboro.Country
{
	// A country a boxer can come from: <Data Code="KR" NameID="Country_KR" Flag="flag_kr"/>.
	public class CountryData
	{
		[XmlKey]
		[XmlAttribute("Code")] public string code;
		[XmlAttribute("NameID")] public string nameID;
		[XmlAttribute("Flag")] public string flag;
	}
}
