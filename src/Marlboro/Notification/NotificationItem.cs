namespace Marlboro.Notification
{
	/// <summary>
	/// A player's setting for one kind of notification (a friend's, as the friend list sends it).
	/// </summary>
	public class NotificationItem
	{
		public NotificationTypes type;
		public bool isAllow;
	}
}
