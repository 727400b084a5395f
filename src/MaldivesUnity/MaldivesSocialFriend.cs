/*
 * The player's Facebook friends who play the game, found by their Facebook ids.
 * "Friend/RequestFacebookFriendList"  FACEBOOK_ID_LIST [string] -> FRIEND_LIST [FriendProfileData]
 * Game data (Intent): SOCIAL_FRIEND_LIST [FriendProfileData] (the ones found before).
 */
using System;
using System.Collections.Generic;

using Marlboro.Friend;
using MaldivesUnity.LitJson;

namespace MaldivesUnity
{
	public class MaldivesSocialFriend : MaldivesBase<MaldivesSocialFriend>
	{
		private List<FriendProfileData> friends = new List<FriendProfileData>();

		public override void Init(Intent it)
		{
			this.friends = new List<FriendProfileData>();
			if (it != null && it.Contains("SOCIAL_FRIEND_LIST") && it["SOCIAL_FRIEND_LIST"] is JsonData)
			{
				this.Merge(JsonMapper.ToObject<List<FriendProfileData>>(((JsonData)it["SOCIAL_FRIEND_LIST"]).ToJson()));
			}
			base.Init(it);
		}

		/// <summary>
		/// The friends of a kind: the game friends (MaldivesFriend's list) or the Facebook friends found.
		/// </summary>
		public List<FriendProfileData> GetFriendList(eFriendType type)
		{
			if (type == eFriendType.Facebook)
			{
				return new List<FriendProfileData>(this.friends);
			}
			List<FriendProfileData> list = new List<FriendProfileData>();
			for (int i = 0; i < MaldivesFriend.Count; i++)
			{
				list.Add(MaldivesFriend.IndexOf(i));
			}
			return list;
		}

		/// <summary>
		/// The friend of a kind with that Facebook id.
		/// </summary>
		public FriendProfileData Find(eFriendType type, string facebookId)
		{
			if (string.IsNullOrEmpty(facebookId))
			{
				return null;
			}
			return this.GetFriendList(type).Find(friend => friend.FacebookId == facebookId);
		}

		public bool IsFacebookFriend(string facebookId)
		{
			return this.Find(eFriendType.Facebook, facebookId) != null;
		}

		/// <summary>
		/// The friend of that kind is marked as a Facebook friend of the player too.
		/// </summary>
		public bool IsFacebookMark(eFriendType type, string facebookId)
		{
			FriendProfileData friend = this.Find(type, facebookId);
			return friend != null && friend.FacebookMark;
		}

		/// <summary>
		/// Marks the game friends who are also among the Facebook friends found.
		/// </summary>
		public void CheckFacebookMark(List<FriendProfileData> friendList)
		{
			if (friendList == null)
			{
				return;
			}
			foreach (FriendProfileData friend in friendList)
			{
				friend.FacebookMark = friend.IsFacebookLink() && this.IsFacebookFriend(friend.FacebookId);
			}
		}

		/// <summary>
		/// Asks the server which of these Facebook ids play the game, and keeps them.
		/// </summary>
		public void RequestFaceBookFriendList(List<string> facebookIds, Action onCallback)
		{
			JsonData ids = new JsonData();
			ids.SetJsonType(JsonType.Array);
			foreach (string id in facebookIds)
			{
				ids.Add(id);
			}
			JsonData packet = new JsonData();
			packet["FACEBOOK_ID_LIST"] = ids;
			this.isBusy = true;
			MaldivesUnityController.Instance.SendPacket("Friend/RequestFacebookFriendList", packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				this.isBusy = false;
				if (result.isSuccess && ack.ContainsKey("FRIEND_LIST") && ack["FRIEND_LIST"] != null)
				{
					List<FriendProfileData> found = JsonMapper.ToObject<List<FriendProfileData>>(ack["FRIEND_LIST"].ToJson());
					foreach (FriendProfileData friend in found)
					{
						friend.FriendType = eFriendType.Facebook;
					}
					this.Merge(found);
				}
				if (onCallback != null)
				{
					onCallback();
				}
			}));
		}

		private void Merge(List<FriendProfileData> found)
		{
			if (found == null)
			{
				return;
			}
			foreach (FriendProfileData friend in found)
			{
				this.friends.RemoveAll(known => known.FacebookId == friend.FacebookId);
				this.friends.Add(friend);
			}
		}
	}
}
