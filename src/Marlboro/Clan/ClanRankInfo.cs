namespace Marlboro.Clan
{
	/// <summary>
	/// The clan's place in the current season's clan ranking.
	/// </summary>
	public class ClanRankInfo
	{
		public int Rank;
		public long Score;
	}
}
