using Marlboro.Notification;
using Marlboro.Replay;

namespace MaldivesUnity.Core.MaldivesWWW
{
	/// <summary>
	/// A friend match fight's analytics: the opponent and its AI, and the fight's replay.
	/// </summary>
	public class SocialMatchAnalytics : MatchAnalytics
	{
		public long EnemyMemberIdx;
		public short EnemyAiID;
		public ReplayVideo ReplayVideoTape;
	}
}
