namespace Marlboro.Clan
{
	/// <summary>
	/// A member's award of last week's clan league (the best of the clan).
	/// </summary>
	public class ClanLeagueAwardData
	{
		public long MemberIdx;
	}
}
