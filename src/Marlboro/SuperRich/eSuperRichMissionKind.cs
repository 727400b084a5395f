namespace Marlboro.SuperRich
{
	// What a super rich staff mission asks in the fight (its value: a count, a time, a rate, or the attack
	// type that must finish the fight: 0 jab, 1 hook, 2 uppercut).
	public enum eSuperRichMissionKind
	{
		HP_RATE_Unit,
		HOW_MANY_CHOCOBAR,
		HOW_MANY_BEDOWN,
		BATTLE_TIME_KO,
		HOW_MANY_USE_MEGAPUNCH,
		HOW_MANY_ROUND,
		HOW_MANY_BEATEN_OPPONENT,
		HOW_MANY_WEAVING_OPPONENT,
		LAST_ATTACK_TYPE,
	}
}
