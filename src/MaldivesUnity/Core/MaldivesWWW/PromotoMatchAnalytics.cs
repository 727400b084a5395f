using Marlboro.Notification;
using Marlboro.Replay;

namespace MaldivesUnity.Core.MaldivesWWW
{
	/// <summary>
	/// A promoter match fight's analytics: the opponent, the unexpected mission group and the fight's replay.
	/// </summary>
	public class PromotoMatchAnalytics : MatchAnalytics
	{
		public long EnemyMemberIdx;
		public byte UnexpectedMissionGroup;
		public ReplayVideo ReplayVideoTape;
	}
}
