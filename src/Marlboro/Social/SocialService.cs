/*
 * The social panel's requests ("Social/<action>"):
 *   EnterFriend           -> IS_SOCIAL_SYNC, SOCIAL_STATUS, GAME_FRIEND_LIST, SOCIAL_FRIEND_LIST, TIME_LIST
 *   FacebookFriendSync    FACEBOOK_ID_LIST -> SOCIAL_FRIEND_LIST, TIME_LIST
 *   SendGift              TARGET_MEMBER_IDX, IS_SOCIAL_FRIEND -> TIME_INFO, SOCIAL_STATUS, WEALTH_DATA
 *   DeleteFriend          TARGET_MEMBER_IDX -> SOCIAL_STATUS
 *   GetInviteFriendList   -> INVITE_LIST;  AcceptInvite  TARGET_MEMBER_IDX -> GAME_FRIEND_INFO, FRIEND_INFO (joins
 *                         MaldivesFriend's list; the reward comes by mail)
 *   GetRecommendFriendList -> RECOMMEND_LIST;  SearchByNickname  NICKNAME -> SEARCH_RESULT
 *   InviteFriend          TARGET_MEMBER_IDX
 */
using System;
using System.Collections.Generic;

using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.Friend;
using Marlboro.UserData;

namespace Marlboro.Social
{
	/// <summary>
	/// Each request builds a JsonData packet, sends it through Send, and on the answer reads each
	/// key with Read and hands the typed values to the callback. On failure the values stay null
	/// (or false). The callback runs on success and on failure alike, and is skipped when it is
	/// null.
	/// </summary>
	public static class SocialService
	{
		public delegate void OnEnterFriend(MaldivesResult result, bool isSocialSync, SocialStatus socialStatus, List<GameFriendInfo> gameFriendList, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList);
		public delegate void OnFacebookFriendSync(MaldivesResult result, List<SocialFriendInfo> socialFriendList, List<SocialTimeList> timeList);
		public delegate void OnSendGift(MaldivesResult result, SocialTimeList timeInfo, SocialStatus socialStatus, PlayerWealth wealth);
		public delegate void OnDeleteFriend(MaldivesResult result, SocialStatus socialStatus);
		public delegate void OnInviteList(MaldivesResult result, List<FriendInviteInfo> inviteList);
		public delegate void OnAcceptInvite(MaldivesResult result, GameFriendInfo friendInfo);
		public delegate void OnRecommendList(MaldivesResult result, List<RCGameFriend> recommendList);
		public delegate void OnSearch(MaldivesResult result, RCGameFriend searchResult);

		public static void EnterFriend(OnEnterFriend callback)
		{
			// EnterFriend sends an empty JsonData as its body; the server needs no arguments.
			SocialService.Send("Social/EnterFriend", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				bool sync = false;
				SocialStatus status = null;
				List<GameFriendInfo> gameFriends = null;
				List<SocialFriendInfo> socialFriends = null;
				List<SocialTimeList> times = null;
				if (result.isSuccess)
				{
					// IS_SOCIAL_SYNC reads as false when the key is missing or null; otherwise the
					// node is cast to bool.
					sync = ack.ContainsKey("IS_SOCIAL_SYNC") && ack["IS_SOCIAL_SYNC"] != null && (bool)ack["IS_SOCIAL_SYNC"];
					status = SocialService.Read<SocialStatus>(ack, "SOCIAL_STATUS");
					gameFriends = SocialService.Read<List<GameFriendInfo>>(ack, "GAME_FRIEND_LIST");
					socialFriends = SocialService.Read<List<SocialFriendInfo>>(ack, "SOCIAL_FRIEND_LIST");
					times = SocialService.Read<List<SocialTimeList>>(ack, "TIME_LIST");
				}
				if (callback != null) callback(result, sync, status, gameFriends, socialFriends, times);
			});
		}

		public static void FacebookFriendSync(List<string> facebookIds, OnFacebookFriendSync callback)
		{
			JsonData ids = new JsonData();
			// The type is set to Array first, so FACEBOOK_ID_LIST is a JSON array even when
			// facebookIds is empty.
			ids.SetJsonType(JsonType.Array);
			foreach (string id in facebookIds)
			{
				ids.Add(id);
			}
			JsonData packet = new JsonData();
			packet["FACEBOOK_ID_LIST"] = ids;
			SocialService.Send("Social/FacebookFriendSync", packet, (MaldivesResult result, JsonData ack) =>
			{
				List<SocialFriendInfo> socialFriends = result.isSuccess ? SocialService.Read<List<SocialFriendInfo>>(ack, "SOCIAL_FRIEND_LIST") : null;
				List<SocialTimeList> times = result.isSuccess ? SocialService.Read<List<SocialTimeList>>(ack, "TIME_LIST") : null;
				if (callback != null) callback(result, socialFriends, times);
			});
		}

		/// <summary>
		/// Sends a gift (gold) to the friend of the row: a game friend's or a Facebook friend's.
		/// </summary>
		public static void SendGift(bool isSocialFriend, FriendListItem selected, OnSendGift callback)
		{
			JsonData packet = new JsonData();
			// MemberIdxOf picks the Facebook friend's or the game friend's member index from the
			// row.
			packet["TARGET_MEMBER_IDX"] = SocialService.MemberIdxOf(isSocialFriend, selected);
			packet["IS_SOCIAL_FRIEND"] = isSocialFriend;
			SocialService.Send("Social/SendGift", packet, (MaldivesResult result, JsonData ack) =>
			{
				SocialTimeList time = null;
				SocialStatus status = null;
				PlayerWealth wealth = null;
				if (result.isSuccess)
				{
					time = SocialService.Read<SocialTimeList>(ack, "TIME_INFO");
					status = SocialService.Read<SocialStatus>(ack, "SOCIAL_STATUS");
					wealth = SocialService.Read<PlayerWealth>(ack, "WEALTH_DATA");
					// The profile is refreshed from the whole ack after the three reads.
					PCDataManager.instance.RefreshProfile(ack);
				}
				if (callback != null) callback(result, time, status, wealth);
			});
		}

		public static void DeleteFriend(FriendListItem selected, OnDeleteFriend callback)
		{
			JsonData packet = new JsonData();
			// false is passed, so the target is always the row's game friend's index, or 0 when
			// the row has none.
			packet["TARGET_MEMBER_IDX"] = SocialService.MemberIdxOf(false, selected);
			SocialService.Send("Social/DeleteFriend", packet, (MaldivesResult result, JsonData ack) =>
			{
				SocialStatus status = result.isSuccess ? SocialService.Read<SocialStatus>(ack, "SOCIAL_STATUS") : null;
				if (callback != null) callback(result, status);
			});
		}

		public static void GetInviteFriendList(OnInviteList callback)
		{
			SocialService.Send("Social/GetInviteFriendList", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				// On success a missing INVITE_LIST becomes an empty list. Callers can then tell a
				// failure (null) from no invitations (empty).
				List<FriendInviteInfo> invites = result.isSuccess ? (SocialService.Read<List<FriendInviteInfo>>(ack, "INVITE_LIST") ?? new List<FriendInviteInfo>()) : null;
				if (callback != null) callback(result, invites);
			});
		}

		public static void AcceptInvite(InviteInboxListItem selected, OnAcceptInvite callback)
		{
			JsonData packet = new JsonData();
			packet["TARGET_MEMBER_IDX"] = selected.inviteInfo.member_idx;
			SocialService.Send("Social/AcceptInvite", packet, (MaldivesResult result, JsonData ack) =>
			{
				GameFriendInfo friend = null;
				if (result.isSuccess)
				{
					friend = SocialService.Read<GameFriendInfo>(ack, "GAME_FRIEND_INFO");
					// FRIEND_INFO is passed to MaldivesFriend.Add as Read returns it, so a missing
					// key passes null.
					MaldivesFriend.Add(SocialService.Read<FriendProfileData>(ack, "FRIEND_INFO"));
					// The invitation's reward comes by mail.
					MaldivesMailPost.Instance.Invalidate();
				}
				if (callback != null) callback(result, friend);
			});
		}

		public static void GetRecommendFriendList(OnRecommendList callback)
		{
			SocialService.Send("Social/GetRecommendFriendList", new JsonData(), (MaldivesResult result, JsonData ack) =>
			{
				// As with invitations, success with no RECOMMEND_LIST gives an empty list, and
				// failure gives null.
				List<RCGameFriend> list = result.isSuccess ? (SocialService.Read<List<RCGameFriend>>(ack, "RECOMMEND_LIST") ?? new List<RCGameFriend>()) : null;
				if (callback != null) callback(result, list);
			});
		}

		public static void SearchByNickname(string nickname, OnSearch callback)
		{
			JsonData packet = new JsonData();
			packet["NICKNAME"] = nickname;
			SocialService.Send("Social/SearchByNickname", packet, (MaldivesResult result, JsonData ack) =>
			{
				// found is null both on failure and when the answer has no SEARCH_RESULT; the
				// result tells the two apart.
				RCGameFriend found = result.isSuccess ? SocialService.Read<RCGameFriend>(ack, "SEARCH_RESULT") : null;
				if (callback != null) callback(result, found);
			});
		}

		public static void InviteFriend(FindFriendListItem selected, Action<MaldivesResult> callback)
		{
			JsonData packet = new JsonData();
			packet["TARGET_MEMBER_IDX"] = selected.inviteInfo.member_idx;
			SocialService.Send("Social/InviteFriend", packet, (MaldivesResult result, JsonData ack) =>
			{
				if (callback != null) callback(result);
			});
		}

		/// <summary>
		/// Uses the Facebook friend's index only when isSocialFriend is set and that info exists;
		/// otherwise it uses the game friend's, and 0 when neither exists. Example: isSocialFriend
		/// true, socialFriendInfo null, gameFriendInfo.friend_member_idx 42 gives 42.
		/// </summary>
		private static long MemberIdxOf(bool isSocialFriend, FriendListItem selected)
		{
			if (isSocialFriend && selected.socialFriendInfo != null)
			{
				return selected.socialFriendInfo.friend_memberidx;
			}
			return (selected.gameFriendInfo != null) ? selected.gameFriendInfo.friend_member_idx : 0L;
		}

		private static void Send(string url, JsonData packet, Action<MaldivesResult, JsonData> answer)
		{
			// The listener's request JsonData is dropped; only the result and the server's ack
			// reach the answer.
			MaldivesUnityController.Instance.SendPacket(url, packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				answer(result, ack);
			}));
		}

		/// <summary>
		/// Gives null when the key is missing or its value is null. Otherwise it writes the node
		/// back to JSON text and maps it with JsonMapper.ToObject&lt;T&gt;, so the fields of T must
		/// match the JSON keys. The class constraint lets null be returned.
		/// </summary>
		private static T Read<T>(JsonData ack, string key) where T : class
		{
			if (!ack.ContainsKey(key) || ack[key] == null)
			{
				return null;
			}
			return JsonMapper.ToObject<T>(ack[key].ToJson());
		}
	}
}
