/*
 * Abstract base for a login channel. Subclasses supply the channel data, the JSON sent with login,
 * and account, friend, invite, gift and messaging operations that each report back through a
 * MaldivesResult callback; guest and RefreshGuestData default to false and a no-op.
 */
using System;
using System.Collections.Generic;
using Champion.Util;
using MaldivesUnity.LitJson;
using MaldivesUnity.Networking;
using MaldivesUnity.Util;
using Marlboro.Friend;
using Marlboro.GameCustomData;
using Marlboro.Xml;
namespace MaldivesUnity.Channel
{
	public abstract class MaldivesChannelComponent : IMaldivesChannel
	{
		public abstract ChannelData channelData { get; }

		public abstract void ChannelingInit(MaldivesChannelComponent.OnActionResult result);

		public abstract void ChannelingLogin(MaldivesChannelComponent.OnActionResult result);

		public abstract void RequestFriendData(MaldivesChannelComponent.OnActionResult result);

		public abstract void RequestMyData(MaldivesChannelComponent.OnActionResult result);

		public abstract void ChannelingLogout(MaldivesChannelComponent.OnActionResult result);

		public abstract void ChannelingWithdraw(MaldivesChannelComponent.OnActionResult result);

		public abstract void InviteChannelFriend(string toUid, MaldivesChannelComponent.OnInviteResult result);

		public abstract void ApGiftChannelFriend(long toMemberIdx, MaldivesChannelComponent.OnActionResult result);

		public abstract void GiftRestChannelFriend(long toMemberIdx, MaldivesChannelComponent.OnActionResult result);

		public abstract void SocialMatchResultWin(long toMemberIdx, MaldivesChannelComponent.OnActionResult result);

		public abstract void SocialMatchResultLose(long toMemberIdx, MaldivesChannelComponent.OnActionResult result);

		/// <summary>
		/// Here templateId comes before message; the overrides in the channel classes name these
		/// two the other way round, and their callers pass empty strings for both.
		/// </summary>
		public abstract void RequestSendMessage(string toUid, string templateId, string message, Dictionary<string, string> metaInfo, MaldivesChannelComponent.OnActionResult result);

		/// <summary>
		/// Invites counted within the current daily window; CanTodayInvite compares this with the
		/// configured daily limit in the non-guest channels.
		/// </summary>
		public abstract int GetTodayInviteCount();

		public abstract bool CanTodayInvite();

		protected MaldivesChannelComponent()
		{
		}

		/// <summary>
		/// The guest channel overrides this to true.
		/// </summary>
		public virtual bool guest
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Extra JSON for the login request: the Facebook and global channels fill profile image
		/// URL and user name, the guest channel sends them empty, and the editor channel sends an
		/// empty object.
		/// </summary>
		public abstract JsonData LoginParcel { get; }

		protected void InviteFriend(string toUid, MaldivesChannelComponent.OnInviteResult result)
		{
			JsonData jsonData = new JsonData();
			jsonData["FRIEND_UID"] = toUid;
		}

		[Obsolete("FriendService.LoadInviteRewards 를 사용하면 될 것 같은 느낌적인 필링")]
		public void LoadInviteRewards(MaldivesChannelComponent.OnLoadInviteRewards result)
		{
		}

		/// <summary>
		/// Channels override this to store ids or tokens from a server reply.
		/// </summary>
		public virtual void RefreshGuestData(JsonData json)
		{
		}

		public delegate void OnActionResult(MaldivesResult result);
		public delegate void OnInviteResult(MaldivesResult result);
		/// <summary>
		/// Also hands back the reward list and extra JSON from the reply.
		/// </summary>
		public delegate void OnLoadInviteRewards(MaldivesResult result, List<FriendInviteData> rewardList, JsonData ext);
	}
}
