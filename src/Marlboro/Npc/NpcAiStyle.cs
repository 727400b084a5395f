namespace Marlboro.Npc
{
	// The fighting style of an online NPC: balanced, or led by one attack or two (the names are the
	// attack types' names, the lower type first, as Npc.GetOnlineNpcStyle builds them).
	public enum NpcAiStyle
	{
		Balance,
		Jab,
		Hook,
		Uppercut,
		JabHook,
		JabUppercut,
		HookUppercut,
	}
}
