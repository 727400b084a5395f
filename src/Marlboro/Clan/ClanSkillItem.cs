namespace Marlboro.Clan
{
	/// <summary>
	/// A clan skill the clan owns.
	/// </summary>
	public class ClanSkillItem
	{
		public int Skill_ID;
	}
}
