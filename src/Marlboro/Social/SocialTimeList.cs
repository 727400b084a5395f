namespace Marlboro.Social
{
	/// <summary>
	/// A friend's waits: the seconds until the player may send the friend a gift and play a friend match
	/// again.
	/// </summary>
	public class SocialTimeList
	{
		public long target_memberidx;
		public long gift_reamin_sec;
		public long friendly_match_remain_sec;
	}
}
