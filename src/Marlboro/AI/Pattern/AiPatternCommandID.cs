namespace Marlboro.AI.Pattern
{
	// A pattern step's command; a side-less attack or evade picks its side when played.
	public enum AiPatternCommandID
	{
		none,
		Idle,
		Jab,
		Jab_L,
		Jab_R,
		Hook,
		Hook_L,
		Hook_R,
		Uppercut,
		Uppercut_L,
		Uppercut_R,
		Evade,
		Evade_L,
		Evade_R,
		Block,
		Clinch,
		MegaPunch,
	}
}
