using System;

namespace Marlboro.Clan
{
	/// <summary>
	/// One message of the clan chat: who wrote it (member_idx, Id: the name shown) and when.
	/// </summary>
	public class ClanChatInfo
	{
		public long member_idx;
		public string Id;
		public string Message;
		public DateTime SubmitDateTime;
	}
}
