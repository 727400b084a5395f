using System;

namespace Marlboro.Clan
{
	/// <summary>
	/// A clan's row in its league division's ranking: its score, and when it joined the league (the earlier
	/// ranks first on equal scores).
	/// </summary>
	public class ClanRankingItem
	{
		public long ClanIdx;
		public long MasterMemberIdx;
		public long Score;
		public DateTime SubmitDate;
	}
}
