using System.Collections.Generic;
using MaldivesUnity.LitJson;

namespace Marlboro.EventLeague
{
	// A difficulty of an event league (EVENT_LEAGUE_DIFFICULTY_INFO); its opponents, in their unlock order,
	// are put together by EventLeague.
	public class EventLeagueDifficultyInfo
	{
		[JsonAttrib(Name = "EVENT_ID")]
		public int EventID;

		[JsonAttrib(Name = "EVENT_DIFFICULTY")]
		public byte EventDifficulty;

		[JsonAttrib(Name = "DIFFICULTY_NAME")]
		public string DifficultyName;

		internal List<EventLeagueNpc> EventLeagueNpc = new List<EventLeagueNpc>();
	}
}
