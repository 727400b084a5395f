namespace Evdebex.Skill
{
	// The tab of the skill tree a skill is in.
	public enum SkillCategoryType
	{
		NONE = 0,
		JAB,
		HOOK,
		UPPERCUT,
		SPECIAL,
		STANCE,
	}
}
