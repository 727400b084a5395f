using MaldivesUnity.LitJson;

namespace Marlboro.Npc
{
	// The player's best against an arcade NPC (ARCADE_PROGRESS, CLEAR_NPC): the NPC and the highest
	// mission level cleared against it.
	public class ArcadeClearProgress
	{
		[JsonAttrib(Name = "NPC_ID")]
		public short NpcID;

		public int mission_clear_level;
	}
}
