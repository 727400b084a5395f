using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// The part shown for a type whose part has no file: <Substitute PartsType="5" Name="Parts/hair_default"/>.
	public class PartsSubstituteData
	{
		[XmlAttribute("PartsType")] public int PartsType;
		[XmlAttribute("Name")] public string SubstitueName;
	}
}
