using Marlboro.Notification;
using Marlboro.Replay;

namespace MaldivesUnity.Core.MaldivesWWW
{
	/// <summary>
	/// A ranker challenge fight's analytics: the opponent and its AI, and the fight's replay.
	/// </summary>
	public class RankerMatchAnalytics : MatchAnalytics
	{
		public long EnemyMemberIdx;
		public short EnemyAiID;
		public ReplayVideo ReplayVideoTape;
	}
}
