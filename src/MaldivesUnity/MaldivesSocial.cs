using System.Collections.Generic;

using UnityEngine;

using Marlboro.Social;

namespace MaldivesUnity
{
	/// <summary>
	/// The social inbox's memory: which friend invitations the player has seen (kept in PlayerPrefs), so an
	/// invitation seen once is no longer new.
	/// </summary>
	public class MaldivesSocial : MaldivesBase<MaldivesSocial>
	{
		private const string ReadInvitesKey = "MaldivesSocial/ReadInvites";

		private HashSet<long> readInvites = new HashSet<long>();

		public override void Init(Intent it)
		{
			this.readInvites = new HashSet<long>();
			foreach (string idx in PlayerPrefs.GetString(MaldivesSocial.ReadInvitesKey, string.Empty).Split(','))
			{
				long memberIdx;
				if (long.TryParse(idx, out memberIdx))
				{
					this.readInvites.Add(memberIdx);
				}
			}
			base.Init(it);
		}

		/// <summary>
		/// The invitations shown are seen.
		/// </summary>
		public static void MarkInviteAsRead(List<FriendInviteInfo> invites)
		{
			if (invites == null)
			{
				return;
			}
			MaldivesSocial social = MaldivesSocial.Instance;
			foreach (FriendInviteInfo invite in invites)
			{
				social.readInvites.Add(invite.member_idx);
			}
			PlayerPrefs.SetString(MaldivesSocial.ReadInvitesKey, string.Join(",", social.readInvites));
			PlayerPrefs.Save();
		}
	}
}
