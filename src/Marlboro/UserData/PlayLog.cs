using MaldivesUnity.LitJson;

namespace Marlboro.UserData
{
	// One play-log counter of the server's answers (PLAY_LOG_LIST, ENEMY_LOG_DATA...): its kind, its sub
	// type (0 when the kind has none) and its value.
	public class PlayLog
	{
		[JsonAttrib(Name = "LOG_TYPE")]
		public PlayLogType Type;

		[JsonAttrib(Name = "SUB_TYPE")]
		public short SubType;

		[JsonAttrib(Name = "LOG_VALUE")]
		public long Value;
	}
}
