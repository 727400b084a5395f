using Marlboro.Notification;

namespace Marlboro.MatchRound
{
	/// <summary>
	/// An event league fight's analytics: the event, its difficulty and the event NPC fought.
	/// </summary>
	public class EventMatchAnalytics : MatchAnalytics
	{
		public int EventID;
		public byte EventDifficulty;
		public int EventNpcID;
	}
}
