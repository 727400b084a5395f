/*
 * Fills the channel data from dictionaries keyed like Facebook Graph replies: SetMe builds the
 * current user from id and name, SetFriend rebuilds the friend map from the data list.
 */
using System.Collections.Generic;
using MaldivesUnity.Networking;
using MaldivesUnity.Util;
using UnityEngine;

namespace MaldivesUnity.Channel
{
	public class FacebookData : ChannelData
	{
		public FacebookData()
		{
		}

		public void SetMe(Dictionary<string, object> ht)
		{
			// A new object each call; meUid keeps its earlier value if id is missing.
			this.meData = new FacebookUserData();
			if (ht.ContainsKey("id"))
			{
				this.meUid = (string)ht["id"];
				this.meData.uid = this.meUid;
			}
			if (ht.ContainsKey("name"))
			{
				this.meData.name = (string)ht["name"];
			}
		}

		public void SetFriend(Dictionary<string, object> ht)
		{
			this.friendList = new Dictionary<string, ChannelUserData>();
			List<object> list = ht["data"] as List<object>;
			this.friendList.Clear();
			foreach (Dictionary<string, object> dictionary in list)
			{
				FacebookUserData facebookUserData = new FacebookUserData();
				if (dictionary.ContainsKey("name"))
				{
					facebookUserData.name = (string)dictionary["name"];
				}
				if (dictionary.ContainsKey("id"))
				{
					facebookUserData.uid = (string)dictionary["id"];
					facebookUserData.profileImageUrl = string.Empty;
					// Friends without an id are dropped, and a repeated id makes Add throw.
					this.friendList.Add((string)dictionary["id"], facebookUserData);
				}
				if (dictionary.ContainsKey("isGamePlaying"))
				{
					facebookUserData.isGamePlaying = (bool)dictionary["isGamePlaying"];
				}
			}
		}
	}
}
