using Marlboro.Notification;
using Marlboro.Replay;

namespace Marlboro.CostumeSet
{
	/// <summary>
	/// A revenge fight's analytics: the recorded match avenged (MatchSN), the opponent and its AI, and the
	/// fight's replay.
	/// </summary>
	public class RevengeMatchAnalytics : MatchAnalytics
	{
		public long MatchSN;
		public long EnemyMemberIdx;
		public short EnemyAiID;
		public ReplayVideo ReplayVideoTape;
	}
}
