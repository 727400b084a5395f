namespace Marlboro.Social
{
	/// <summary>
	/// A game friend of the social panel: the friend's member index, name, country, picture and trophy
	/// score (score_updating while the server is still counting it).
	/// </summary>
	public class GameFriendInfo
	{
		public long friend_member_idx;
		public string friend_membername;
		public string friend_nationid;
		public string friend_profile_img;
		public long friend_scroe;
		public bool score_updating;
	}
}
