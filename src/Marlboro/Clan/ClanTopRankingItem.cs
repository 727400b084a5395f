namespace Marlboro.Clan
{
	/// <summary>
	/// A clan among the top of a league division.
	/// </summary>
	public class ClanTopRankingItem
	{
		public long ClanIdx;
		public int Rank;
	}
}
