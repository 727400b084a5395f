namespace Evdebex.Skill
{
	// What kind of skill a skill table row is. The callers name some kinds twice (the stance: Stance, STANCE,
	// StanceSkill; a plain punch skill: Attack, Shot; the mega punch: MEGA_PUNCH, UlitimateSkill); the boxer's own
	// kinds run from StanceSkill to UlitimateSkill, the clan's skills come after them.
	public enum SkillType
	{
		Stance = 0,
		STANCE = Stance,
		StanceSkill = Stance,

		// A boxer's first, plain skill.
		Basic = 1,

		// A punch with a skill's power.
		Attack = 2,
		Shot = Attack,

		// A punch that puts a buff (or debuff) on a boxer (Skill_Param names the buff).
		BuffAttack = 3,

		// Kinds whose abilities are not raised one by one (the ability upgrade sends nothing for them).
		Keeping = 4,
		Uniqueness = 5,
		Destruction = 6,

		MEGA_PUNCH = 7,
		UlitimateSkill = MEGA_PUNCH,

		ClanSkill = 8,
	}
}
