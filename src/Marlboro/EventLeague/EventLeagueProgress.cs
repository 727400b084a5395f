using MaldivesUnity.LitJson;

namespace Marlboro.EventLeague
{
	// An event league opponent the player has beaten (EVENT_LEAGUE_PROGRESS).
	public class EventLeagueProgress
	{
		[JsonAttrib(Name = "EVENT_ID")]
		public int EventID;

		[JsonAttrib(Name = "EVENT_DIFFICULTY")]
		public byte EventDifficulty;

		[JsonAttrib(Name = "EVENT_NPC_ID")]
		public int EventNpcID;
	}
}
