namespace Evdebex.Skill
{
	// What the skill purchase popup sells: nothing, a skill slot or a skill preset.
	public enum PurchasePopupType
	{
		None = 0,
		SkillSlot,
		SkillPreset,
	}
}
