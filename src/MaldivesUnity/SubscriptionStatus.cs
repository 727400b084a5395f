namespace MaldivesUnity
{
	/// <summary>
	/// The player's in-app subscription status as the server sends it (SUBSCRIPTION_STATUS, a number):
	/// idle when no subscription purchase is under way; any other value is the server's state of one.
	/// </summary>
	public static class SubscriptionStatus
	{
		public const int idle = 0;
	}
}
