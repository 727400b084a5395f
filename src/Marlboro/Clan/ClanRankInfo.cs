namespace Marlboro.Clan
{
	/// <summary>
	/// The clan's place in the current season's clan ranking: its points and rank (CLAN_RANK_INFO).
	/// </summary>
	public class ClanRankInfo
	{
		public long ClanPoint;
		public int ClanRank;
	}
}
