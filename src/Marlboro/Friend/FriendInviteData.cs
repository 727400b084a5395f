using System.Collections.Generic;

using Marlboro.Rewards;

namespace Marlboro.Friend
{
	/// <summary>
	/// A milestone of the invite event: the rewards for reaching so many invited friends.
	/// </summary>
	public class FriendInviteData
	{
		public int InviteReachingPoint;
		public List<RewardItem> Rewards;
	}
}
