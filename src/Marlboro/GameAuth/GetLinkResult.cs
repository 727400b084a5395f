using MaldivesUnity.LitJson;

namespace Marlboro.GameAuth
{
	/// <summary>
	/// The answer to linking a platform (GameAuth/Link): linked, or already used by the game account
	/// of that level and name.
	/// </summary>
	public class GetLinkResult
	{
		[JsonAttrib(Name = "PLATFORM_LINK_TYPE")]
		public PlatformLinkType platformLinkType;

		[JsonAttrib(Name = "LEVEL")]
		public int level;

		[JsonAttrib(Name = "USER_NAME")]
		public string userName;
	}
}
