using System;

namespace Marlboro.Clan
{
	/// <summary>
	/// A request to join a clan, as its master sees it (the player who asked, when, with what star points and
	/// tier) and as the asking player sees it (the clan asked).
	/// </summary>
	public class ClanJoinHistoryInfo
	{
		public long ClanIdx;
		public long FromMemberIdx;
		public string MemberName;
		public string Country;
		public string ProfileImgUrl;
		public string Introduction;
		public int SCORE;
		public int TIER_DATA;
		public DateTime SendDate;
	}
}
