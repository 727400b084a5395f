/*
 * Maps the TutorialTable document: in-game tutorial rows served by TutorialID, plus four side
 * lists that TutorialTable.OnLoad indexes itself.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Tutorial
{
	// <TutorialTable><Tutorials><Data .../></Tutorials><Compulsories/><Triggers/><IndicatorSets/><IndicatorItems/></TutorialTable>
	[XmlRoot("TutorialTable")]
	public class TutorialContainer
	{
		[XmlList]
		[XmlArray("Tutorials"), XmlArrayItem("Data", typeof(TutorialData))]
		public List<TutorialData> items = new List<TutorialData>();

		/// <summary>
		/// Several rows may share a TutorialID; TutorialTable groups them into one list per id, in
		/// document order.
		/// </summary>
		[XmlArray("Compulsories"), XmlArrayItem("Compulsory", typeof(CompulsoryTutorialData))]
		public List<CompulsoryTutorialData> compulsories = new List<CompulsoryTutorialData>();

		/// <summary>
		/// Triggers, indicator sets and indicator items are each indexed by ID, a repeated ID
		/// keeping the last row.
		/// </summary>
		[XmlArray("Triggers"), XmlArrayItem("Trigger", typeof(TutorialDataTrigger))]
		public List<TutorialDataTrigger> triggers = new List<TutorialDataTrigger>();

		[XmlArray("IndicatorSets"), XmlArrayItem("IndicatorSet", typeof(IndicatorSetData))]
		public List<IndicatorSetData> indicatorSets = new List<IndicatorSetData>();

		[XmlArray("IndicatorItems"), XmlArrayItem("IndicatorItem", typeof(IndicatorItemData))]
		public List<IndicatorItemData> indicatorItems = new List<IndicatorItemData>();
	}
}
