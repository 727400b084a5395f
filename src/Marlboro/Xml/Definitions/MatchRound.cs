namespace Marlboro.Xml.Definitions
{
	// The match round's table definitions.
	public class MatchRound
	{
		// The tiers of the trophy ladder (the keys of the tier table), lowest first.
		public enum TierType
		{
			Tier1 = 1,
			Tier2,
			Tier3,
			Tier4,
			Tier5,
			Tier6,
			Tier7,
			Tier8,
			Tier9,
			Tier10,
		}
	}
}
