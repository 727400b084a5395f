namespace Evdebex.Skill
{
	// A buff helps its boxer (BUFF) or hinders it (Debuff); CLIENT buffs are the ones the fight puts on by itself
	// (a clinch, a groggy warning), not from a skill of the table.
	public enum BuffType
	{
		BUFF = 0,
		Debuff = 1,
		CLIENT = 2,
	}
}
