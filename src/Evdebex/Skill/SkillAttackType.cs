namespace Evdebex.Skill
{
	// The attack a stance synergy or a skill-appear bonus applies to. Jab, Hook and Uppercut have AttackType's
	// values (the fight casts one into the other); SPSuper is the special (mega) attack; All every one of them.
	public enum SkillAttackType
	{
		Invalid = 0,
		Jab = 1,
		Hook = 2,
		Uppercut = 3,
		SPSuper = 4,
		All = 5,
	}
}
