using System;
using System.Collections.Generic;
using MaldivesUnity.LitJson;

namespace Marlboro.EventLeague
{
	// The event league on now (EVENT_LEAGUE_INFO): the event, its title and its days; its difficulties by
	// number are put together by EventLeague.
	public class EventLeagueInfo
	{
		[JsonAttrib(Name = "EVENT_ID")]
		public int EventID;

		[JsonAttrib(Name = "EVENT_TITLE")]
		public string EventTItle;

		[JsonAttrib(Name = "EVENT_START_DATE")]
		public DateTime EventStartDate;

		[JsonAttrib(Name = "EVENT_END_DATE")]
		public DateTime EventEndDate;

		internal Dictionary<byte, EventLeagueDifficultyInfo> DifficultyInfo = new Dictionary<byte, EventLeagueDifficultyInfo>();
	}
}
