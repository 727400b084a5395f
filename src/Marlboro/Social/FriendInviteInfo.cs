namespace Marlboro.Social
{
	/// <summary>
	/// An invitation to be friends that the player received: who sent it, with the sender's country,
	/// picture and trophy score.
	/// </summary>
	public class FriendInviteInfo
	{
		public long member_idx;
		public string membername;
		public string nation_id;
		public string profile_img_url;
		public long score;
	}
}
