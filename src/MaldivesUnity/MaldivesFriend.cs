/*
 * The player's game friends.
 * Game data (Intent): FRIEND_LIST [FriendProfileData], INVITE_REWARD_LIST [FriendInviteData],
 *   DEFAULT_INVITE_REWARD (RewardItem: what a friend gets for the player's invitation).
 * Requests:
 *   "Friend/RequestSendPoint"    TARGET_MEMBER_IDX, IS_REST_USER, WITH_MAIL
 *                                -> LAST_GAME_FRIEND_GIFT_AP_TIME, NEXT_GIFT_TIME, REST_FRIEND_REWARD (GameItemReward, applied)
 *   "Friend/RequestFriendGacha"  -> REWARD_LIST [RewardItem] (the friend-point roulette's prize)
 * Both answers carry the player's changed wealth (PCDataManager.RefreshProfile).
 */
using System;
using System.Collections.Generic;

using Marlboro.Friend;
using Marlboro.GameItem;
using Marlboro.Notification;
using Marlboro.Rewards;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;

namespace MaldivesUnity
{
	public class MaldivesFriend : MaldivesBase<MaldivesFriend>
	{
		public delegate void OnSendPoint(MaldivesResult result, DateTime lastGameFriendGiftApTime, GameItemReward restFriendReward);
		public delegate void OnFriendGacha(MaldivesResult result, List<GameItemReward> rewardList);

		private List<FriendProfileData> friends = new List<FriendProfileData>();
		private List<FriendInviteData> inviteRewards = new List<FriendInviteData>();
		private RewardItem defaultInviteReward;

		public override void Init(Intent it)
		{
			this.friends = MaldivesFriend.ReadIntent<List<FriendProfileData>>(it, "FRIEND_LIST") ?? new List<FriendProfileData>();
			this.friends.Sort(FBManager.Sort);
			this.inviteRewards = MaldivesFriend.ReadIntent<List<FriendInviteData>>(it, "INVITE_REWARD_LIST") ?? new List<FriendInviteData>();
			this.inviteRewards.Sort((a, b) => a.InviteReachingPoint.CompareTo(b.InviteReachingPoint));
			this.defaultInviteReward = MaldivesFriend.ReadIntent<RewardItem>(it, "DEFAULT_INVITE_REWARD");
			base.Init(it);
		}

		/// <summary>
		/// A value of the game data: typed already, or JSON to map.
		/// </summary>
		private static T ReadIntent<T>(Intent it, string key) where T : class
		{
			if (it == null || !it.Contains(key) || it[key] == null)
			{
				return null;
			}
			object value = it[key];
			if (value is T)
			{
				return (T)value;
			}
			JsonData json = value as JsonData;
			return (json != null) ? JsonMapper.ToObject<T>(json.ToJson()) : null;
		}

		//--------------------------------------------------------------
		// The list
		//--------------------------------------------------------------
		public static int Count
		{
			get { return MaldivesFriend.Available ? MaldivesFriend.Instance.friends.Count : 0; }
		}

		/// <summary>
		/// The friend at a row of the list (the most recently seen first).
		/// </summary>
		public static FriendProfileData IndexOf(int index)
		{
			if (!MaldivesFriend.Available || index < 0 || index >= MaldivesFriend.Instance.friends.Count)
			{
				return null;
			}
			return MaldivesFriend.Instance.friends[index];
		}

		public static FriendProfileData Find(long memberIdx)
		{
			if (!MaldivesFriend.Available)
			{
				return null;
			}
			return MaldivesFriend.Instance.friends.Find(friend => friend.MemberIdx == memberIdx);
		}

		/// <summary>
		/// A new friend (an invitation accepted) joins the list in its order.
		/// </summary>
		public static void Add(FriendProfileData friend)
		{
			if (!MaldivesFriend.Available || friend == null || MaldivesFriend.IsExist(friend.MemberIdx))
			{
				return;
			}
			MaldivesFriend.Instance.friends.Add(friend);
			MaldivesFriend.Instance.friends.Sort(FBManager.Sort);
		}

		public static bool IsExist(long memberIdx)
		{
			return MaldivesFriend.Find(memberIdx) != null;
		}

		/// <summary>
		/// The platform friend (by the channel's uid) already plays the game as a friend of the player.
		/// </summary>
		public static bool IsPlaying(string uid)
		{
			if (!MaldivesFriend.Available || string.IsNullOrEmpty(uid))
			{
				return false;
			}
			return MaldivesFriend.Instance.friends.Exists(friend => friend.FriendUID == uid);
		}

		/// <summary>
		/// The friends who rest (haven't logged in for long).
		/// </summary>
		public static List<FriendProfileData> GetQuiescenceUser()
		{
			if (!MaldivesFriend.Available)
			{
				return new List<FriendProfileData>();
			}
			return MaldivesFriend.Instance.friends.FindAll(FriendService.IsRestStateFriend);
		}

		/// <summary>
		/// The glove the friend wears; null for someone not in the list.
		/// </summary>
		public static GearItem GetGearItem(long memberIdx)
		{
			FriendProfileData friend = MaldivesFriend.Find(memberIdx);
			return (friend != null) ? friend.EquippedGlove : null;
		}

		/// <summary>
		/// The friend's notification settings by kind; null for someone not in the list.
		/// </summary>
		public static Dictionary<NotificationTypes, NotificationItem> GetNotifications(long memberIdx)
		{
			FriendProfileData friend = MaldivesFriend.Find(memberIdx);
			if (friend == null)
			{
				return null;
			}
			Dictionary<NotificationTypes, NotificationItem> set = new Dictionary<NotificationTypes, NotificationItem>();
			if (friend.Notifications != null)
			{
				foreach (NotificationItem item in friend.Notifications)
				{
					set[item.type] = item;
				}
			}
			return set;
		}

		//--------------------------------------------------------------
		// Invitations
		//--------------------------------------------------------------
		public static List<FriendInviteData> InviteRewards
		{
			get { return MaldivesFriend.Available ? MaldivesFriend.Instance.inviteRewards : null; }
		}

		public static RewardItem DefaultInviteReward
		{
			get { return MaldivesFriend.Available ? MaldivesFriend.Instance.defaultInviteReward : null; }
		}

		/// <summary>
		/// The milestone reached at exactly that many invites; null between milestones.
		/// </summary>
		public static FriendInviteData FindInviteReward(int inviteCount)
		{
			List<FriendInviteData> rewards = MaldivesFriend.InviteRewards;
			return (rewards != null) ? rewards.Find(data => data.InviteReachingPoint == inviteCount) : null;
		}

		//--------------------------------------------------------------
		// Friend points
		//--------------------------------------------------------------
		/// <summary>
		/// Sends a friend point to a friend (to a resting friend: a gift that calls the friend back), with a
		/// mail when asked. The friend's next sending time comes with the answer.
		/// </summary>
		public static void OnRequestSendPoint(long memberIdx, bool isRestUser, bool withMail, OnSendPoint callback)
		{
			JsonData packet = new JsonData();
			packet["TARGET_MEMBER_IDX"] = memberIdx;
			packet["IS_REST_USER"] = isRestUser;
			packet["WITH_MAIL"] = withMail;
			MaldivesUnityController.Instance.SendPacket("Friend/RequestSendPoint", packet, new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				DateTime lastGiftTime = DateTime.MinValue;
				GameItemReward restReward = null;
				if (result.isSuccess)
				{
					lastGiftTime = ack.ContainsKey("LAST_GAME_FRIEND_GIFT_AP_TIME") ? JsonMapper.ToObject<DateTime>(ack["LAST_GAME_FRIEND_GIFT_AP_TIME"].ToJson()) : CommonUtil.UTCNow;
					FriendProfileData friend = MaldivesFriend.Find(memberIdx);
					if (friend != null && ack.ContainsKey("NEXT_GIFT_TIME"))
					{
						friend.NextGiftTime = JsonMapper.ToObject<DateTime>(ack["NEXT_GIFT_TIME"].ToJson());
					}
					if (ack.ContainsKey("REST_FRIEND_REWARD") && ack["REST_FRIEND_REWARD"] != null)
					{
						restReward = JsonMapper.ToObject<GameItemReward>(ack["REST_FRIEND_REWARD"].ToJson());
						RewardService.ApplyReward(restReward);
					}
					PCDataManager.instance.RefreshProfile(ack);
				}
				if (callback != null)
				{
					callback(result, lastGiftTime, restReward);
				}
			}));
		}

		/// <summary>
		/// Spins the friend-point roulette.
		/// </summary>
		public static void OnRequestFriendGacha(OnFriendGacha callback)
		{
			MaldivesUnityController.Instance.SendPacket("Friend/RequestFriendGacha", new JsonData(), new MaldivesWWW.ResultListener((MaldivesResult result, JsonData req, JsonData ack) =>
			{
				List<GameItemReward> rewards = null;
				if (result.isSuccess)
				{
					rewards = (ack.ContainsKey("REWARD_LIST") && ack["REWARD_LIST"] != null) ? JsonMapper.ToObject<List<GameItemReward>>(ack["REWARD_LIST"].ToJson()) : new List<GameItemReward>();
					PCDataManager.instance.RefreshProfile(ack);
					GameItemManager.instance.needRefreshGloves = true;
				}
				if (callback != null)
				{
					callback(result, rewards);
				}
			}));
		}

		/// <summary>
		/// After a friend point was sent: the out-game guide's indicators of the current scene are shown
		/// again, so the one that leads to spending friend points appears when its step is on.
		/// </summary>
		public static void CheckUseInductionFriendPoint()
		{
			if (OutGameTutorialManager.available)
			{
				OutGameTutorialManager.instance.PlayIndicator();
			}
		}
	}
}
