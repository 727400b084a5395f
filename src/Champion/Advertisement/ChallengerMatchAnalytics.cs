using Marlboro.Notification;
using Marlboro.Replay;

namespace Champion.Advertisement
{
	/// <summary>
	/// A champion league (or group match) fight's analytics: the opponent searched and its AI, the gold it
	/// could lose, the unexpected mission played and the fight's replay.
	/// </summary>
	public class ChallengerMatchAnalytics : MatchAnalytics
	{
		public long EnemyMemberIdx;
		public short EnemyAiID;
		public long LootableGolds;
		public byte UnexpectedMissionGroup;
		public int NpcMissionIdx;
		public ReplayVideo ReplayVideoTape;
	}
}
