using System.Xml.Serialization;

namespace Marlboro.DivisionLeague
{
	// A reward row of the division league: <Data ID="1" Week="0" Division="1" Type="0" RankMax="1"
	// PackageID="501" Bonus="false" ResetRanking="false"/>: in the week (0: every week without a row of
	// its own), the division's ranks up to RankMax (from the previous row's) get the reward package.
	// Type tells the kinds of reward apart (0 the weekly reward), Bonus the extra rows. A week with
	// ResetRanking starts the ranking anew.
	public class DivisionLeagueGrade
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;

		[XmlAttribute("Week")] public int week;
		[XmlAttribute("Division")] public int division;
		[XmlAttribute("Type")] public int type;
		[XmlAttribute("RankMax")] public int rankMax;
		[XmlAttribute("PackageID")] public int packageId;
		[XmlAttribute("Bonus")] public bool bonus;
		[XmlAttribute("ResetRanking")] public bool resetRanking;
	}
}
