/*
 * JSON-mapped invite milestone: the invite count reached and the list of rewards for it.
 */
using System.Collections.Generic;
using MaldivesUnity.LitJson;

namespace MaldivesUnity.Channel
{
	public class InviteReward
	{
		public InviteReward()
		{
		}

		[JsonAttrib(Name = "INVITE_REACHING_POINT")]
		public int inviteCount;

		[JsonAttrib(Name = "INVITE_REWARD_ARRAY")]
		public List<InviteRewardItem> rewardList;
	}
}
