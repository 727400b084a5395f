using System;

namespace Marlboro.Social
{
	/// <summary>
	/// Today's social counts: gifts sent and friends released, until they reset at next_init_time.
	/// </summary>
	public class SocialStatus
	{
		public int cur_gift_count;
		public int release_friend_count;
		public DateTime next_init_time;
	}
}
