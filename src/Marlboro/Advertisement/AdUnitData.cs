using System.Xml.Serialization;

namespace Marlboro.Advertisement
{
	// An ad placement: <Data ID="1" Name="LeagueSearch" Group="Fight" Param=".."/> (Param: its condition, e.g. a count).
	public class AdUnitData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("Group")] public Group Group;
		[XmlAttribute("Param")] public string ParamCondition;
	}
}
