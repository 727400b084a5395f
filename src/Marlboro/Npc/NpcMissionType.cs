namespace Marlboro.Npc
{
	// What an NPC mission asks of the player in the fight.
	public enum NpcMissionType
	{
		None,
		Dodge,
		Guard,
		Food_Only,
		LOCK_JAB,
		LOCK_HOOK,
		LOCK_UPPERCUT,
	}
}
