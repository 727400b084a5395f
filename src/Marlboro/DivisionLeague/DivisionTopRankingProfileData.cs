namespace Marlboro.DivisionLeague
{
	// A player of the top ranking (RANKING_DATA, MY_DATA): who it is, its score, and its place today and
	// yesterday.
	public class DivisionTopRankingProfileData
	{
		public long MEMBER_IDX;
		public string USER_NAME;
		public string COUNTRY;
		public string THUMBNAIL_URL;
		public long SCORE;
		public int TODAY_RANK;
		public int YESTERDAY_RANK;
	}
}
