using System.Xml.Serialization;

namespace Marlboro.Advertisement
{
	// What a league search costs from a leader score up: <Data Score="0" SearchCost="100"/>.
	public class MatchCostData
	{
		[XmlKey]
		[XmlAttribute("Score")] public int Score;
		[XmlAttribute("SearchCost")] public int SearchCost;
	}
}
