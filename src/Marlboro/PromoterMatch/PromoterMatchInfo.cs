using System;
using MaldivesUnity.LitJson;

namespace Marlboro.PromoterMatch
{
	// The promoter match offered to the player (PROMOTERMATCH_INFO): which match, until when, whether it is
	// scheduled, and the fights left in it.
	public class PromoterMatchInfo
	{
		[JsonAttrib(Name = "MATCH_ID")]
		public int MatchId;

		[JsonAttrib(Name = "MATCH_LIMIT_TIME")]
		public DateTime MatchLimitTime;

		[JsonAttrib(Name = "MATCH_SCHEDULED")]
		public bool MatchScheduled;

		[JsonAttrib(Name = "LEFT_MATCH_COUNT")]
		public int LeftMatchCount;
	}
}
