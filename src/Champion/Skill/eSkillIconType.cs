namespace Champion.Skill
{
	/// <summary>
	/// Where a skill icon is shown: plainly, or in an equip slot (with the equipped mark).
	/// </summary>
	public enum eSkillIconType
	{
		Normal,
		Equip,
	}
}
