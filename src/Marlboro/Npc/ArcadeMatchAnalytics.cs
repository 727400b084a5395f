using Marlboro.Notification;

namespace Marlboro.Npc
{
	/// <summary>
	/// An arcade (story) fight's analytics: the NPC fought and the mission level played.
	/// </summary>
	public class ArcadeMatchAnalytics : MatchAnalytics
	{
		public short NpcID;
		public int PlayedMissionLevel;
	}
}
