namespace Marlboro.GameItem
{
	// The main option (the line) of a gear. The first seven are the lines the gear management lists, with
	// eGearManagementType's numbers (UIGearModifyPanel casts one to the other): a glove's multiplied attack
	// (the mega punch line), its jab, hook and uppercut lines, an armour's HP and defence. GLOVE is the glove
	// line itself, the mega punch line (UIGearManagePanel tests MULTIPLY_ATTACK where UIGearModifyPanel tests
	// GLOVE). The others are the older lines the tutorial and the armour's level limits name.
	public enum MainOptionType
	{
		None = 0,
		MULTIPLY_ATTACK = 1,
		SCORE_NUMBER = 2,
		DROP_NUMBER = 3,
		COIN_NUMBER = 4,
		MULTIPLY_HP = 5,
		HIT_POINT = 6,
		GLOVE = MULTIPLY_ATTACK,
		jab = 8,
		hook = 9,
		Punch = 10,
		RightHook = 11,
		LeftHook = 12,
		Assault = 13,
	}
}
