namespace Marlboro.GameAuth
{
	/// <summary>
	/// The account platform a player signs in with. The code spells some members two ways
	/// (None/NONE, Facebook/FACEBOOK): both name one value.
	/// </summary>
	public enum PlatformType
	{
		None = 0,
		NONE = None,
		Guest = 1,
		Facebook = 2,
		FACEBOOK = Facebook,
		GooglePlay = 3,
		Apple = 4,
	}
}
