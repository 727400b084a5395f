using System;

namespace Marlboro.DivisionLeague
{
	// A player of the division ranking (DIVISION_PROFILE_DATA, the ranking lists): who it is, when it
	// last played (its protection after a match runs from then) and until when a super shield protects
	// it. Tier and Tierrank are set by the client's ranking: the player's tier and its place in the list.
	public class DivisionRankingProfileData : DivisionRankingItem
	{
		public long MEMBER_IDX;
		public string USER_NAME;
		public string COUNTRY;
		public string THUMBNAIL_URL;
		public DateTime LastSessionUpdateTime;
		public DateTime ExpireSuperProtect;

		public int Tier;
		public int Tierrank;
	}
}
