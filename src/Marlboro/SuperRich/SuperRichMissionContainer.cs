/*
 * Maps the SuperRichMissionTable document: the staff sets, served by id, and a flat list of all
 * their missions.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.SuperRich
{
	// <SuperRichMissionTable><Staffs><Staff .../></Staffs><Missions><Mission .../></Missions></SuperRichMissionTable>
	[XmlRoot("SuperRichMissionTable")]
	public class SuperRichMissionContainer
	{
		[XmlList]
		[XmlArray("Staffs"), XmlArrayItem("Staff", typeof(SuperRichMissionData))]
		public List<SuperRichMissionData> items = new List<SuperRichMissionData>();

		/// <summary>
		/// Missions carry no key; SuperRichMissionTable.OnLoad copies them into its own list and
		/// filters them by staffMissionId on request.
		/// </summary>
		[XmlArray("Missions"), XmlArrayItem("Mission", typeof(SuperRichMission))]
		public List<SuperRichMission> missions = new List<SuperRichMission>();
	}
}
