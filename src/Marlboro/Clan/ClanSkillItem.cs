using Evdebex.Skill;

namespace Marlboro.Clan
{
	/// <summary>
	/// A clan skill the clan owns: a skill with the levels of its ability groups, as a boxer's own skills.
	/// </summary>
	public class ClanSkillItem : BaseSkillItem
	{
	}
}
