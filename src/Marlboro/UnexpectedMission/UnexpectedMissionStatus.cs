using MaldivesUnity.LitJson;

namespace Marlboro.UnexpectedMission
{
	// The unexpected mission a league match brought (UNEXPECTED_MISSION_KEY): its difficulty group and the
	// NPC mission it asks.
	public class UnexpectedMissionStatus
	{
		[JsonAttrib(Name = "DIFFICULT_GROUP")]
		public byte DifficultGroup;

		[JsonAttrib(Name = "NPC_MISSION_IDX")]
		public int NpcMission_Idx;
	}
}
