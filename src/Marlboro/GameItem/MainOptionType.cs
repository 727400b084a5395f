namespace Marlboro.GameItem
{
	// The main option (the line) of a gear.
	public enum MainOptionType
	{
		None,
		MULTIPLY_ATTACK,
		SCORE_NUMBER,
		DROP_NUMBER,
		COIN_NUMBER,
		MULTIPLY_HP,
		HIT_POINT,
		GLOVE,
		jab,
		hook,
		Punch,
		RightHook,
		LeftHook,
		Assault,
	}
}
