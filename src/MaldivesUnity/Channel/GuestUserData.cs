/*
 * User data whose reads ignore stored values: the name is always GUEST, the user counts as playing
 * and message-blocked, the last invite time is always now, and CanInvite is always false; setters
 * still write to the base.
 */
using System;
using MaldivesUnity.Util;
using UnityEngine;

namespace MaldivesUnity.Channel
{
	public class GuestUserData : ChannelUserData
	{
		public GuestUserData()
		{
		}

		public override string name
		{
			get
			{
				return "GUEST";
			}
			set
			{
				base.name = value;
			}
		}

		public override bool isGamePlaying
		{
			get
			{
				return true;
			}
			set
			{
				base.isGamePlaying = value;
			}
		}

		public override DateTime lastInviteTime
		{
			get
			{
				return CommonUtil.UTCNow;
			}
			set
			{
				base.lastInviteTime = value;
			}
		}

		public override bool CanInvite
		{
			get
			{
				return false;
			}
		}

		public override bool messageBlocked
		{
			get
			{
				return true;
			}
			set
			{
				base.messageBlocked = value;
			}
		}
	}
}
