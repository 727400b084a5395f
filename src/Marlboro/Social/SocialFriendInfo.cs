namespace Marlboro.Social
{
	/// <summary>
	/// A Facebook friend who plays: the friend's member index, Facebook id and trophy score.
	/// </summary>
	public class SocialFriendInfo
	{
		public long friend_memberidx;
		public string friend_platformid;
		public long friend_score;
		public bool score_updating;
	}
}
