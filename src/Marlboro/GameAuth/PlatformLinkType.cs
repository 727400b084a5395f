namespace Marlboro.GameAuth
{
	/// <summary>
	/// What linking a platform to the account did: linked it, or found that platform account already
	/// holds another game account (GetLinkResult then names it).
	/// </summary>
	public enum PlatformLinkType
	{
		Linked = 0,
		AlreadyExist = 1,
	}
}
