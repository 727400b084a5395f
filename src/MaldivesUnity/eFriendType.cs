namespace MaldivesUnity
{
	/// <summary>
	/// Where a friend comes from: a game friend, or a Facebook friend who also plays.
	/// </summary>
	public enum eFriendType
	{
		Friend,
		Facebook
	}
}
