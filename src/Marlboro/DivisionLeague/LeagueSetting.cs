using System.Xml.Serialization;
using LeagueModeType = Marlboro.Xml.Definitions.LeagueMode.LeagueModeType;

namespace Marlboro.DivisionLeague
{
	// The settings row of a league match kind: <Data Mode="Division" RoundCount="3" RoundTime="180"/>.
	public class LeagueSetting
	{
		[XmlKey]
		[XmlAttribute("Mode")] public LeagueModeType mode;

		[XmlAttribute("RoundCount")] public int roundCount;
		[XmlAttribute("RoundTime")] public float roundTime;
	}
}
