using System.Xml.Serialization;

namespace Marlboro.Achievement
{
	// A trophy of the trophy case, for the achievements of a tab: <Trophy Tab="1" Name="Trophy_1_Name" Resource="Trophy_01"/>.
	public class TrophyData
	{
		[XmlAttribute("Tab")] public int Tab;
		[XmlAttribute("Name")] public string Name;
		[XmlAttribute("Resource")] public string ResourceName;
	}
}
