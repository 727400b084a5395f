namespace Marlboro.MatchRound
{
	// An event league match: also the event, its difficulty and the NPC fought.
	public class EventMatchAnalytics : MatchAnalytics
	{
		public int EventID;
		public byte EventDifficulty;
		public int EventNpcID;
	}
}
