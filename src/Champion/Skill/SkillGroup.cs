namespace Champion.Skill
{
	// Where a boxer's skills come from: its own (the player's preset, an NPC's list) or its gear (a glove set's
	// mega punch). SkillSystem keeps them apart, so one source can be replaced without touching the other.
	public enum SkillGroup
	{
		Default = 0,
		Gear,
	}
}
