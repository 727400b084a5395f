using System;

using MaldivesUnity.Util;

namespace Marlboro.Friend
{
	/// <summary>
	/// The rules of a friend's row: whether a friend point can be sent now and when next, how long ago the
	/// friend played, and whether the friend rests or refuses messages.
	/// </summary>
	public static class FriendService
	{
		public static bool CanSendGift(FriendProfileData friend)
		{
			return friend != null && CommonUtil.UTCNow >= friend.NextGiftTime;
		}

		/// <summary>
		/// The time until the next friend point can be sent; zero when it can now.
		/// </summary>
		public static TimeSpan GetRemainTimeToSendGift(FriendProfileData friend)
		{
			if (friend == null)
			{
				return TimeSpan.Zero;
			}
			TimeSpan remain = friend.NextGiftTime - CommonUtil.UTCNow;
			return (remain > TimeSpan.Zero) ? remain : TimeSpan.Zero;
		}

		/// <summary>
		/// How long ago the friend last logged in.
		/// </summary>
		public static TimeSpan GetLastLoginTime(FriendProfileData friend)
		{
			if (friend == null)
			{
				return TimeSpan.Zero;
			}
			TimeSpan since = CommonUtil.UTCNow - friend.LastLoginTime;
			return (since > TimeSpan.Zero) ? since : TimeSpan.Zero;
		}

		public static bool IsRestStateFriend(FriendProfileData friend)
		{
			return friend != null && friend.IsRestUser;
		}

		public static bool GetMessageBlocked(FriendProfileData friend)
		{
			return friend != null && friend.MessageBlocked;
		}
	}
}
