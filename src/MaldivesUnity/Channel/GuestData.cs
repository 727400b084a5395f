/*
 * Guest channel data: the uid starts as the locally stored guest id and can be replaced by a
 * server NEW_GUEST_ID, SetMe builds a bare user from it, and SetFriends gives an empty friend map.
 */
using System.Collections.Generic;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using UnityEngine;

namespace MaldivesUnity.Channel
{
	public class GuestData : ChannelData
	{
		public GuestData()
		{
			base.meUid = CommonUtil.GetGuestUserId();
		}

		public void SetMyUid(JsonData json)
		{
			if (json.ContainsKey("NEW_GUEST_ID"))
			{
				base.meUid = (string)json["NEW_GUEST_ID"];
			}
		}

		public void SetMe()
		{
			this.meData = new ChannelUserData
			{
				uid = base.meUid,
				profileImageUrl = string.Empty,
				messageBlocked = false
			};
		}

		public void SetFriends()
		{
			this.friendList = new Dictionary<string, ChannelUserData>();
		}
	}
}
