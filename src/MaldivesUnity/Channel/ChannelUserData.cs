/*
 * Profile of one channel user with a server member index and the time of the last invite to them.
 * RefreshInviteData records an invite now and overlays fields from a server reply; CanInvite gates
 * a new invite on the configured term since then, and the name helper drops characters the common
 * filter rejects.
 */
using System;
using System.Text;
using MaldivesUnity.LitJson;
using MaldivesUnity.Networking;
using MaldivesUnity.Util;

namespace MaldivesUnity.Channel
{
	public class ChannelUserData
	{
		public ChannelUserData()
		{
		}

		public virtual string name { get; set; }

		[Obsolete("카카오 국내 서비스시에 사용하는 옵션으로 제거 예정입니다.")]
		public virtual bool messageBlocked { get; set; }

		public virtual bool isGamePlaying { get; set; }

		public virtual string profileImageUrl { get; set; }

		public virtual bool supportedDevice { get; set; }

		public virtual string uid { get; set; }

		public virtual bool CanInvite
		{
			get
			{
				// True only when strictly more than the configured friend invite term has passed
				// since lastInviteTime.
				return CommonUtil.UTCNow - this.lastInviteTime > Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetFriendInviteTerm();
			}
		}

		public virtual long memberIdx { get; set; }

		public virtual DateTime lastInviteTime { get; set; }

		public virtual void RefreshInviteData(JsonData json)
		{
			// Stamped before the null check, so even a null or partial reply counts as an invite
			// sent now; LAST_INVITE_TIME overrides it.
			this.lastInviteTime = CommonUtil.UTCNow;
			if (json == null)
			{
				return;
			}
			if (json.ContainsKey("IS_GAME_PLAYING"))
			{
				this.isGamePlaying = (bool)json["IS_GAME_PLAYING"];
			}
			if (json.ContainsKey("LAST_INVITE_TIME"))
			{
				// Read as DateTime ticks.
				this.lastInviteTime = new DateTime((long)json["LAST_INVITE_TIME"]);
			}
			if (json.ContainsKey("USER_MEMBERIDX"))
			{
				this.memberIdx = (long)json["USER_MEMBERIDX"];
			}
		}

		public string GetNameWithoutUnsupportedChar()
		{
			if (this.name == null || this.name.Length == 0)
			{
				return "Guest";
			}
			StringBuilder stringBuilder = new StringBuilder();
			if (string.IsNullOrEmpty(this.name))
			{
				return string.Empty;
			}
			for (int i = 0; i < this.name.Length; i++)
			{
				// CanShowCharacter returns NUL for rejected characters, so a name of only rejected
				// characters comes back empty rather than as Guest.
				if (ChannelUserData.CanShowCharacter(this.name[i]) != '\0')
				{
					stringBuilder.Append(this.name[i]);
				}
			}
			return stringBuilder.ToString();
		}

		private static char CanShowCharacter(char ch)
		{
			bool flag = FilterExtension.CheckPermission(ch, FilterType.Common);
			if (!flag)
			{
				return '\0';
			}
			return ch;
		}
	}
}
