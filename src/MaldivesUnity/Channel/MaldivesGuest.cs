/*
 * Guest channel with no external account: the login parcel has empty profile fields, my data and
 * friends come from GuestData, and invites are refused. RefreshGuestData takes a server-issued
 * guest id if one arrives and writes the resulting uid both as the guest id and under the channel
 * authorize key.
 */
using System.Collections.Generic;
using Champion.Util;
using MaldivesUnity.LitJson;
using MaldivesUnity.Networking;
using MaldivesUnity.Util;
using Marlboro.Friend;
using UnityEngine;
namespace MaldivesUnity.Channel
{
	public class MaldivesGuest : MaldivesChannelComponent
	{
		public MaldivesGuest()
		{
		}

		/// <summary>
		/// Marks this channel as guest; the base returns false.
		/// </summary>
		public override bool guest
		{
			get
			{
				return true;
			}
		}

		public override ChannelData channelData
		{
			get
			{
				return this._channelData;
			}
		}

		public override JsonData LoginParcel
		{
			get
			{
				return new JsonData
				{
					["PROFILE_IMAGE_URL"] = string.Empty,
					["FACEBOOK_USER_NAME"] = string.Empty
				};
			}
		}

		public override void RefreshGuestData(JsonData json)
		{
			// Must run first so both writes use the new id; without NEW_GUEST_ID they store the
			// uid GuestData already held.
			this._channelData.SetMyUid(json);
			CommonUtil.SetGuestUserId(this._channelData.meUid);
			CommonUtil.SetLocalPrefs(MaldivesChannelManager.CHANNEL_AUTHORIZE_KEY, this._channelData.meUid);
		}

		public override void ChannelingInit(MaldivesChannelComponent.OnActionResult result)
		{
			result(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingLogin(MaldivesChannelComponent.OnActionResult result)
		{
			result(MaldivesResult.CreateSuccess());
		}

		public override void RequestFriendData(MaldivesChannelComponent.OnActionResult result)
		{
			// Gives a new empty friend map on each call.
			this._channelData.SetFriends();
			Debug.Log(this._channelData.friendList);
			result(MaldivesResult.CreateSuccess());
		}

		public override void RequestMyData(MaldivesChannelComponent.OnActionResult result)
		{
			// Builds the user from the current meUid, so a server-issued id is only picked up
			// after RefreshGuestData has run.
			this._channelData.SetMe();
			result(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingLogout(MaldivesChannelComponent.OnActionResult result)
		{
			result(MaldivesResult.CreateSuccess());
		}

		public override void ChannelingWithdraw(MaldivesChannelComponent.OnActionResult result)
		{
			result(MaldivesResult.CreateSuccess());
		}

		public override void RequestSendMessage(string toUid, string message, string templateId, Dictionary<string, string> metaInfo, MaldivesChannelComponent.OnActionResult result)
		{
			result(MaldivesResult.CreateSuccess());
		}

		public override void ApGiftChannelFriend(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			FriendProfileData friendProfileData = MaldivesFriend.Find(toMemberIdx);
			// No callback when the member index is unknown; the three methods below do the same.
			if (friendProfileData == null)
			{
				return;
			}
			// Forwarded to RequestSendMessage, which reports success without sending.
			this.RequestSendMessage(friendProfileData.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void GiftRestChannelFriend(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			FriendProfileData friendProfileData = MaldivesFriend.Find(toMemberIdx);
			if (friendProfileData == null)
			{
				return;
			}
			this.RequestSendMessage(friendProfileData.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void SocialMatchResultWin(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			FriendProfileData friendProfileData = MaldivesFriend.Find(toMemberIdx);
			if (friendProfileData == null)
			{
				return;
			}
			this.RequestSendMessage(friendProfileData.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void SocialMatchResultLose(long toMemberIdx, MaldivesChannelComponent.OnActionResult result)
		{
			FriendProfileData friendProfileData = MaldivesFriend.Find(toMemberIdx);
			if (friendProfileData == null)
			{
				return;
			}
			this.RequestSendMessage(friendProfileData.FriendUID, string.Empty, string.Empty, null, result);
		}

		public override void InviteChannelFriend(string toUid, MaldivesChannelComponent.OnInviteResult result)
		{
			// Always fails with a client-tagged error and code -1 through the callback.
			result(MaldivesResult.CreateError(MaldivesResult.ErrorLevel.ERROR, MaldivesResult.ErrorTag.CLIENT, -1, "guest mode is can't invite friend"));
		}

		public override int GetTodayInviteCount()
		{
			// Guests have no invites to count, and CanTodayInvite below is fixed at false.
			return 0;
		}

		public override bool CanTodayInvite()
		{
			return false;
		}

		/// <summary>
		/// Created with the stored guest id as meUid.
		/// </summary>
		private GuestData _channelData = new GuestData();
	}
}
