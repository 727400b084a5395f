namespace Evdebex.Skill
{
	// The punch a skill is thrown with. The callers spell each punch several ways (jab: Jab, JAB, Straight,
	// Skill_Jab; hook: Hook, HOOK, CROSS, Skill_Hook; uppercut: Uppercut, UPPERCUT, UpperCut, Upper, UPPER_CUT,
	// Skill_UpperCut); the spellings of a punch are one value. UNDEFINED: no punch (a stance, a buff).
	public enum SkillControlType
	{
		UNDEFINED = 0,

		Jab = 1,
		JAB = Jab,
		Straight = Jab,
		Skill_Jab = Jab,

		Hook = 2,
		HOOK = Hook,
		CROSS = Hook,
		Skill_Hook = Hook,

		Uppercut = 3,
		UPPERCUT = Uppercut,
		UpperCut = Uppercut,
		Upper = Uppercut,
		UPPER_CUT = Uppercut,
		Skill_UpperCut = Uppercut,
	}
}
