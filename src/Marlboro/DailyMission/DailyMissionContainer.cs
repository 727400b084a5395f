/*
 * The XML root of the daily mission table, holding its day rows for DailyMissionTable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.DailyMission
{
	// <DailyMissionTable><Days><Data .../>...</Days></DailyMissionTable>
	[XmlRoot("DailyMissionTable")]
	public class DailyMissionContainer
	{
		/// <summary>
		/// GetTodayMission picks among these rows by their Day, not by position.
		/// </summary>
		[XmlList]
		[XmlArray("Days"), XmlArrayItem("Data", typeof(DailyMissionData))]
		public List<DailyMissionData> items = new List<DailyMissionData>();
	}
}
