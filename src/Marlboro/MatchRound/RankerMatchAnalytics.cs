namespace Marlboro.MatchRound
{
	// A match against a ranker.
	public class RankerMatchAnalytics : PvpMatchAnalytics
	{
	}
}
