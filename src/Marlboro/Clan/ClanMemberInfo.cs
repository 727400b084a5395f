using System;

namespace Marlboro.Clan
{
	/// <summary>
	/// A member of a clan: the player's name, country and picture, position in the clan (ClanPositionType),
	/// star points and league tier, the points given to the clan and the last times they played and donated.
	/// </summary>
	public class ClanMemberInfo
	{
		public long MemberIdx;
		public string Name;
		public string Country;
		public string ThumbnailUrl;
		public string Introduction;
		public short Position;
		public int SCORE;
		public int TIER_DATA;
		public int DONATION_POINT;
		public int CONTRIBUTION_POINT;
		public DateTime LastPlayTime;
		public DateTime LastDonationTime;
	}
}
