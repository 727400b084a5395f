namespace Marlboro.MatchRound
{
	// A match against a friend's boxer.
	public class SocialMatchAnalytics : PvpMatchAnalytics
	{
	}
}
