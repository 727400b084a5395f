using System;
using System.Collections.Generic;

using MaldivesUnity;
using Marlboro.GameItem;
using Marlboro.Notification;
using Marlboro.UserData;

namespace Marlboro.Friend
{
	/// <summary>
	/// A friend of the player as the friend list sends it: the friend's member and platform ids, name,
	/// country, greeting and picture, the last login and friend match, when the player may send the next
	/// friend point, whether the friend rests (no login for long) or refuses messages, the glove the friend
	/// wears, and the friend's notification settings.
	/// </summary>
	public class FriendProfileData : ProfileBase
	{
		public eFriendType FriendType;
		/// <summary>
		/// The friend's id on the sign-in platform (the channel's uid).
		/// </summary>
		public string FriendUID;
		public string FacebookId;
		public string Country;
		public string IntroMessage;
		public DateTime LastLoginTime;
		public DateTime LastSocialMatchDate;
		public DateTime NextGiftTime;
		public bool IsRestUser;
		public bool MessageBlocked;
		public bool FacebookMark;
		public GearItem EquippedGlove;
		public List<NotificationItem> Notifications;

		/// <summary>
		/// The friend's account is linked to Facebook.
		/// </summary>
		public bool IsFacebookLink()
		{
			return !string.IsNullOrEmpty(this.FacebookId);
		}
	}
}
