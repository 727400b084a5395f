using System.Xml.Serialization;
using Marlboro.MatchRound;

namespace Marlboro.AI.CommandDelay
{
	// One wait range of a delay set (match type, delay id): <DelayTime MatchType="ARCADE" DelayId="1"
	// Type="Hit" Min="0.2" Max="0.4"/>. Rows of MatchType NONE serve the match types that have none.
	public class DelayTimeData
	{
		[XmlAttribute("MatchType")] public MatchType matchType;
		[XmlAttribute("DelayId")] public int delayId;
		[XmlAttribute("Type")] public DelayType type;
		[XmlAttribute("Min")] public float min;
		[XmlAttribute("Max")] public float max;
	}
}
