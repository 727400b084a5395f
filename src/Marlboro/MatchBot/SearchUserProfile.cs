namespace Marlboro.MatchBot
{
	// A player the league search offered (SEARCH_MATCHINFOLIST), remembered so the next searches skip it.
	public class SearchUserProfile
	{
		public long MemberIdx;
	}
}
