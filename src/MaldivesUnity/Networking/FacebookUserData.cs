using MaldivesUnity.Channel;

namespace MaldivesUnity.Networking
{
	/// <summary>
	/// A user as the Facebook channel knows them (FacebookData fills uid, name, picture and playing).
	/// </summary>
	public class FacebookUserData : ChannelUserData
	{
	}
}
