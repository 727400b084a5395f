using System.Xml.Serialization;
using TierType = Marlboro.Xml.Definitions.MatchRound.TierType;

namespace Marlboro.MatchRound
{
	// One tier of the trophy ladder: <Data Tier="Tier3" Trophy="400" Image="Tier_03" BackGround="Stage_03"
	// WinningBoxID="3"/>: reached at TierTrophy trophies; its image, its fights' stage and the box the winning
	// reward gives at it.
	public class TierData
	{
		[XmlKey]
		[XmlAttribute("Tier")] public TierType tier;

		[XmlAttribute("Trophy")] public int TierTrophy;
		[XmlAttribute("Image")] public string TierImage;
		[XmlAttribute("BackGround")] public string BackGround;
		[XmlAttribute("WinningBoxID")] public int WinningBoxID;

		public int TierKey
		{
			get { return (int)tier; }
		}
	}
}
