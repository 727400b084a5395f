namespace Marlboro.Clan
{
	/// <summary>
	/// A recorded clan war fight whose replay can be watched (ReplayManager.LoadReplayData): the match and
	/// whether its attacker was already reported.
	/// </summary>
	public class ClanWarBattleInfo
	{
		public long MatchIdx;
		public bool IsReported;
	}
}
