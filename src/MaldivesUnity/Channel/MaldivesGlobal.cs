/*
 * Channel that signs users in under a fixed id: RequestMyData sets the uid to Guest, most requests
 * report success synchronously, and the login parcel still reads image URL and user name from
 * FBManager. Friend actions forward to RequestSendMessage, invites are counted against a daily
 * window, and RefreshGuestData stores a server-issued guest id and token.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Marlboro.Friend;
namespace MaldivesUnity.Channel
{
	public class MaldivesGlobal : MaldivesChannelComponent
	{
		public MaldivesGlobal()
		{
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
				// A new object per read with both keys present.
				return new JsonData
				{
					["PROFILE_IMAGE_URL"] = FBManager.GetUserImageUrl(),
					["FACEBOOK_USER_NAME"] = FBManager.GetUserName()
				};
			}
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
			result(MaldivesResult.CreateSuccess());
		}

		public override void RequestMyData(MaldivesChannelComponent.OnActionResult result)
		{
			// Only id is passed, so meUid and meData.uid become Guest and the name stays unset.
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("id", "Guest");
			this._channelData.SetMe(dictionary);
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
			// Returns with no callback when the member index is unknown; the next three methods
			// follow the same path.
			if (friendProfileData == null)
			{
				return;
			}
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
			// Handled by the base helper shared with the Facebook and editor channels.
			base.InviteFriend(toUid, result);
		}

		/// <summary>
		/// Counts friends whose last invite lies in the current daily window. Example with a
		/// 60-minute timezone and a 22-hour term: at UTC 12:00 now reads 13:00 and the start is
		/// midnight plus 23 hours, 23:00; that is after now, so it steps back to yesterday 23:00
		/// and the window runs to today 23:00.
		/// </summary>
		public override int GetTodayInviteCount()
		{
			DateTime dateTime = CommonUtil.UTCNow.AddMinutes((double)CommonUtil.GetTimezone(false));
			DateTime time;
			TimeSpan utcOffset = new TimeSpan(0, CommonUtil.GetTimezone(false), 0);
			TimeSpan timespan = utcOffset + Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetDataResetTerm();
			time = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
			time = time.Add(timespan);
			while (dateTime < time)
			{
				time = time.AddDays(-1.0);
			}
			while (time.AddDays(1.0) <= dateTime)
			{
				time = time.AddDays(1.0);
			}
			// Starts at 0 and gains one per friend inside the window, so an empty friend map gives
			// 0.
			int num = 0;
			using (Dictionary<string, ChannelUserData>.Enumerator enumerator = this._channelData.friendList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, ChannelUserData> keyValuePair = enumerator.Current;
					DateTime dateTime2 = keyValuePair.Value.lastInviteTime.AddMinutes((double)CommonUtil.GetTimezone(false));
					// Lower bound inclusive, upper exclusive, so an invite exactly at the next
					// start counts toward the next window.
					if (time <= dateTime2 && time.AddDays(1.0) > dateTime2)
					{
						num++;
					}
				}
			}
			return num;
		}

		public override bool CanTodayInvite()
		{
			// True while the count is below the configured limit; a limit of 0 always gives false.
			return this.GetTodayInviteCount() < Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetTodayInviteLimit();
		}

		public override void RefreshGuestData(JsonData json)
		{
			// json must not be null; each key is applied only when present.
			if (json.ContainsKey("NEW_GUEST_ID"))
			{
				CommonUtil.SetGuestUserId((string)json["NEW_GUEST_ID"]);
			}
			if (json.ContainsKey("GUEST_TOKEN"))
			{
				CommonUtil.SetGuestToken((string)json["GUEST_TOKEN"]);
			}
		}

		private FacebookData _channelData = new FacebookData();
	}
}
