namespace Evdebex.Skill
{
	// Who a buff is for: BUFF helps the boxer whose skill it is and goes on it; Debuff hinders the boxer it is on
	// (a groggy warning, a skill's cost to its own boxer); CLIENT hinders the opponent: a skill's debuff goes on the
	// other boxer (its "client"), and a clinch with the ClinchDebuff passive takes those off again.
	public enum BuffType
	{
		BUFF = 0,
		Debuff = 1,
		CLIENT = 2,
	}
}
