namespace Evdebex.Skill
{
	// What a skill preset is for: fighting (the default) or the defence a boxer's class sets.
	public enum SkillPresetType
	{
		Attack = 0,
		ClassDefence = 1,
	}
}
