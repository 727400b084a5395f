using System;

namespace Marlboro.Shop
{
	// A subscription the player holds and when it ends.
	[Serializable]
	public class SubscriptionInfo
	{
		public int id;
		public DateTime expired_datetime;
	}
}
