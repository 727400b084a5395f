/*
 * The world map table's XML root, holding the places and the stages.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.UnexpectedPopupTerms;

namespace Marlboro.WorldMap
{
	// <WorldMapTable><Details><Detail .../>...</Details><Stages><Stage .../>...</Stages></WorldMapTable>
	[XmlRoot("WorldMapTable")]
	public class WorldMapContainer
	{
		/// <summary>
		/// Not marked [XmlList]: WorldMapTable.OnLoad copies these places into its own list, not
		/// into Items.
		/// </summary>
		[XmlArray("Details"), XmlArrayItem("Detail", typeof(PlanetDetailData))]
		public List<PlanetDetailData> details = new List<PlanetDetailData>();

		[XmlList]
		[XmlArray("Stages"), XmlArrayItem("Stage", typeof(BaseMapStageData))]
		public List<BaseMapStageData> items = new List<BaseMapStageData>();
	}
}
