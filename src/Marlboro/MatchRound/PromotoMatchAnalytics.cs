namespace Marlboro.MatchRound
{
	// A promoter match: also the unexpected mission's difficulty group (0 when none).
	public class PromotoMatchAnalytics : PvpMatchAnalytics
	{
		public byte UnexpectedMissionGroup;
	}
}
