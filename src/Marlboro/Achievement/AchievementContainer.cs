/*
 * Root of the achievement file, with three lists read from their own elements; AchievementTable
 * keys achievements and collections by id, and trophies by tab.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Achievement
{
	// <AchievementTable><Achievements><Data .../></Achievements><Collections><Collection .../></Collections>
	// <Trophies><Trophy .../></Trophies></AchievementTable>
	[XmlRoot("AchievementTable")]
	public class AchievementContainer
	{
		[XmlList]
		[XmlArray("Achievements"), XmlArrayItem("Data", typeof(AchievementData))]
		public List<AchievementData> items = new List<AchievementData>();

		[XmlArray("Collections"), XmlArrayItem("Collection", typeof(AchievementCollectData))]
		public List<AchievementCollectData> collections = new List<AchievementCollectData>();

		/// <summary>
		/// If two trophies share a Tab, the later row replaces the earlier one in the table's
		/// lookup.
		/// </summary>
		[XmlArray("Trophies"), XmlArrayItem("Trophy", typeof(TrophyData))]
		public List<TrophyData> trophies = new List<TrophyData>();
	}
}
