namespace Marlboro.AI.Freeze
{
	// The fight events that freeze the fuzzy choice of module and run a fixed module instead (the
	// table's freeze rows are named as these members).
	public enum AiFreezeType
	{
		Penalty,
		EnableClinch,
		PatternPlay,
		SuperArmor,
		MegaPunch,
		Groggy,
		Defensive,
		BlockBreak,
		Clinch,
		Clinching,
		DisableAttack,
		DisableWeaving,
		StaminaWarning,
	}
}
