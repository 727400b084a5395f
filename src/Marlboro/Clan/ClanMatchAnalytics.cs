using Marlboro.Notification;
using Marlboro.Replay;

namespace Marlboro.Clan
{
	/// <summary>
	/// A clan war fight's analytics: the defender attacked and the fight's replay.
	/// </summary>
	public class ClanMatchAnalytics : MatchAnalytics
	{
		public long EnemyMemberIdx;
		public ReplayVideo ReplayVideoTape;
	}
}
