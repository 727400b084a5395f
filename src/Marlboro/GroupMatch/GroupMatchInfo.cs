using System;
using System.Collections.Generic;
using MaldivesUnity.LitJson;

namespace Marlboro.GroupMatch
{
	// The player's group match day (GROUPMATCHINFO): its rivals, the fights and recharges used, and when
	// the day resets.
	public class GroupMatchInfo
	{
		[JsonAttrib(Name = "TARGET_MEMBER_IDX_LIST")]
		public List<long> TargetMemberIdxList = new List<long>();

		[JsonAttrib(Name = "MATCH_COUNT")]
		public int MatchCount;

		[JsonAttrib(Name = "RECHARGE_COUNT")]
		public int RechargeCount;

		[JsonAttrib(Name = "RESET_TIME")]
		public DateTime ResetTime;
	}
}
