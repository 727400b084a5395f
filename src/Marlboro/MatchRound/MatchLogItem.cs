using System;
using MaldivesUnity;
using MaldivesUnity.LitJson;

namespace Marlboro.MatchRound
{
	// One match of the player's match log (MATCH_LOG_DATA): the match, the other player, who attacked,
	// the result, the trophies at stake and the gold looted, the time played, the replay, and the shield and revenge state
	// of the attacker.
	public class MatchLogItem
	{
		public long MATCH_SN;
		public long TARGET_MEMBER_IDX;
		public eModeType MODE_TYPE;
		public DateTime MATCH_DATE;
		public bool IS_ATTACKER;
		public bool WIN;
		public int LEADER_SCORE;
		public int LOOTED_GOLD;
		public int PLAYED_ROUND_TIME;
		public bool IS_REPORTED;
		public bool IS_REVENGED;
		public DateTime SHIELD_END_DATE;

		[JsonAttrib(Name = "MEMBER_NAME")]
		public string MemberName;

		[JsonAttrib(Name = "COUNTRY")]
		public string Country;

		[JsonAttrib(Name = "PROFILE_IMG_URL")]
		public string Profile_ImgURL;

		[JsonAttrib(Name = "REPLAY_URL")]
		public string Replay_Url;

		// The attacker's shield still holds at the time.
		public bool IsProtecting(DateTime utcNow)
		{
			return SHIELD_END_DATE > utcNow;
		}

		// A defense not yet answered can be revenged.
		public bool CanRevenge()
		{
			return !IS_ATTACKER && !IS_REVENGED;
		}
	}
}
