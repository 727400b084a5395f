using MaldivesUnity.LitJson;

namespace MaldivesUnity.Channel
{
	/// <summary>
	/// A sign-in channel (guest, platform account): who the player is on it and what its login request
	/// carries.
	/// </summary>
	public interface IMaldivesChannel
	{
		ChannelData channelData { get; }

		JsonData LoginParcel { get; }
	}
}
