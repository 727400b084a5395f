using Marlboro.Replay;

namespace Marlboro.MatchRound
{
	// A match against another player's boxer: also who it was, the AI that played it, and the match's
	// replay (kept by the server for the other player's defense record).
	public class PvpMatchAnalytics : MatchAnalytics
	{
		public long EnemyMemberIdx;
		public short EnemyAiID;
		public ReplayVideo ReplayVideoTape;
	}
}
