using System.Xml.Serialization;
using Marlboro.Xml;
using TierType = Marlboro.Xml.Definitions.MatchRound.TierType;

namespace Marlboro.MatchRound
{
	// <TierTable><Settings><Data .../>...</Settings></TierTable>
	[XmlRoot("TierTable")]
	public class TierContainer : SettingContainer<TierType, TierData>
	{
	}
}
