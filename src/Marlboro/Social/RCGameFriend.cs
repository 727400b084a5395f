namespace Marlboro.Social
{
	/// <summary>
	/// A player recommended (or found by name) to invite as a friend.
	/// </summary>
	public class RCGameFriend
	{
		public long member_idx;
		public string membername;
		public string nation_id;
		public string profile_url;
		public long score;
	}
}
