namespace Marlboro.MatchRound
{
	// A revenge match: also the match log entry it answers.
	public class RevengeMatchAnalytics : PvpMatchAnalytics
	{
		public long MatchSN;
	}
}
