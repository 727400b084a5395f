using MaldivesUnity.LitJson;

namespace Marlboro.EventLeague
{
	// An opponent of an event league's difficulty (EVENT_LEAGUE_NPC): the NPC, its place in the unlock order
	// and the stamina a fight against it costs.
	public class EventLeagueNpc
	{
		[JsonAttrib(Name = "EVENT_ID")]
		public int EventID;

		[JsonAttrib(Name = "EVENT_DIFFICULTY")]
		public byte EventDifficulty;

		[JsonAttrib(Name = "EVENT_NPC_ID")]
		public int EventNpcID;

		[JsonAttrib(Name = "ORDER")]
		public int Order;

		[JsonAttrib(Name = "REQUIRE_AP")]
		public int RequireAP;
	}
}
