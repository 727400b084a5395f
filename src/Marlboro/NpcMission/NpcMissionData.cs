using System.Xml.Serialization;
using Marlboro.Npc;

namespace Marlboro.NpcMission
{
	// An NPC's mission: <Data ID="1" Level="1" Type="Guard" Value="5" DescStringID=".." SummaryStringID=".."
	// InGameStringID=".."/>: what it asks (and how much), at which mission level, and its texts.
	public class NpcMissionData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("Level")] public int MissionLevel;
		[XmlAttribute("Type")] public NpcMissionType MissionType;
		[XmlAttribute("Value")] public int MissionValue;
		[XmlAttribute("DescStringID")] public string DescStringID;
		[XmlAttribute("SummaryStringID")] public string SummaryStringID;
		[XmlAttribute("InGameStringID")] public string MissionInGameStringID;
	}
}
