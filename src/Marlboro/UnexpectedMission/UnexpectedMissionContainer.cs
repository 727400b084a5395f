/*
 * Maps the UnexpectedMissionTable document onto bonus rows that UnexpectedMissionTable keys by
 * their (Group, NpcMission) pair, a repeated pair keeping the last row.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.UnexpectedMission
{
	// <UnexpectedMissionTable><Missions><Data .../>...</Missions></UnexpectedMissionTable>
	[XmlRoot("UnexpectedMissionTable")]
	public class UnexpectedMissionContainer
	{
		[XmlList]
		[XmlArray("Missions"), XmlArrayItem("Data", typeof(UnexpectedMissionData))]
		public List<UnexpectedMissionData> items = new List<UnexpectedMissionData>();
	}
}
