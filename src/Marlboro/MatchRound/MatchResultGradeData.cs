using System.Xml.Serialization;

namespace Marlboro.MatchRound
{
	// One grade of the match result scale, by its index (0 the lowest): <Data Index="0" Grade="D_RANK" Score="0"/>:
	// a match scoring at least Score gets it.
	public class MatchResultGradeData
	{
		[XmlKey]
		[XmlAttribute("Index")] public int Index;

		[XmlAttribute("Grade")] public MatchResultGrade Grade;
		[XmlAttribute("Score")] public float Score;
	}
}
