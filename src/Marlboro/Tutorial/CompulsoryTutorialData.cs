using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Tutorial
{
	// A step of a compulsory out-game tutorial: <Compulsory TutorialID="1001" CheckTiming="EnterScene"
	// Triggers="3,4" Flow="StoryTelling" Value="20"/>: at that moment, when all its triggers hold, it
	// plays its flow (a storytelling's id for StoryTelling).
	public class CompulsoryTutorialData
	{
		[XmlAttribute("TutorialID")] public int TutorialID;
		[XmlAttribute("CheckTiming")] public CheckTimingType CheckTiming;
		[XmlAttribute("Triggers")] public string triggers;
		[XmlAttribute("Flow")] public FlowKindType FlowKind;
		[XmlAttribute("Value")] public int Value;

		private List<int> triggerList;

		[XmlIgnore]
		public List<int> TriggerList
		{
			get
			{
				if (triggerList == null)
				{
					triggerList = TutorialIdList.Parse<int>(triggers);
				}
				return triggerList;
			}
		}
	}
}
