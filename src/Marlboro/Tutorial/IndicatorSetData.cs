/*
 * Holds a guide indicator set row's raw comma-separated cells and parses each into a typed list on
 * first read, caching the result for later reads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Tutorial
{
	// A guide indicator set: <IndicatorSet ID="1" BeginCheckTiming="EnterScene" BeginTriggers="3"
	// EndCheckTiming="EnterScene" EndTriggers="5" Items="11,12"/>: when it may begin and end (the
	// moments checked and the triggers that must all hold) and the indicator buttons it lights.
	public class IndicatorSetData
	{
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("BeginCheckTiming")] public string beginCheckTiming;
		[XmlAttribute("BeginTriggers")] public string beginTriggers;
		[XmlAttribute("EndCheckTiming")] public string endCheckTiming;
		[XmlAttribute("EndTriggers")] public string endTriggers;
		[XmlAttribute("Items")] public string items;

		/// <summary>
		/// Caches filled lazily by the getters below; changing a raw cell after its first read
		/// leaves its cached list unchanged.
		/// </summary>
		private List<CheckTimingType> beginCheckTimingList;
		private List<CheckTimingType> endCheckTimingList;
		private List<int> beginTriggerList;
		private List<int> endTriggerList;
		private List<int> indicatorItemList;

		[XmlIgnore]
		public List<CheckTimingType> BeginCheckTimingList
		{
			// Timings parse by enum name, ignoring case, through Enum.Parse, so an unknown name
			// throws; nothing is cached then and the next read parses again.
			get { return beginCheckTimingList ?? (beginCheckTimingList = TutorialIdList.Parse<CheckTimingType>(beginCheckTiming)); }
		}

		[XmlIgnore]
		public List<CheckTimingType> EndCheckTimingList
		{
			get { return endCheckTimingList ?? (endCheckTimingList = TutorialIdList.Parse<CheckTimingType>(endCheckTiming)); }
		}

		[XmlIgnore]
		public List<int> BeginTriggerList
		{
			get { return beginTriggerList ?? (beginTriggerList = TutorialIdList.Parse<int>(beginTriggers)); }
		}

		[XmlIgnore]
		public List<int> EndTriggerList
		{
			get { return endTriggerList ?? (endTriggerList = TutorialIdList.Parse<int>(endTriggers)); }
		}

		[XmlIgnore]
		public List<int> IndicatorItemList
		{
			// The item ids name IndicatorItemData rows, which TutorialTable.GetIndicatorItemData
			// looks up.
			get { return indicatorItemList ?? (indicatorItemList = TutorialIdList.Parse<int>(items)); }
		}
	}
}
