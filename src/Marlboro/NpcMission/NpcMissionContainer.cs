/*
 * Deserialization target for the NPC mission table: each Data element under Missions becomes one
 * NpcMissionData in items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.NpcMission
{
	// <NpcMissionTable><Missions><Data .../>...</Missions></NpcMissionTable>
	[XmlRoot("NpcMissionTable")]
	public class NpcMissionContainer
	{
		[XmlList]
		[XmlArray("Missions"), XmlArrayItem("Data", typeof(NpcMissionData))]
		public List<NpcMissionData> items = new List<NpcMissionData>();
	}
}
