namespace Marlboro.Clan
{
	/// <summary>
	/// A member's row in the clan's own ranking of the week's win points (on equal points, the higher
	/// private experience first).
	/// </summary>
	public class ClanWinPointRankingItem
	{
		public long MemberIdx;
		public long Score;
		public long PrivateExp;
	}
}
