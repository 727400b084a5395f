using System;
using MaldivesUnity.LitJson;

namespace Evdebex.Skill
{
	// A skill the player owns, as the server sends it (PURCHASED_SKILLS, SKILL_DATA): its levels and, while a
	// coach trains one of its abilities, the training's end (UpgradeStatus not 0).
	public class SkillItem : BaseSkillItem
	{
		[JsonAttrib(Name = "UPGRADE_STATUS")]
		public int UpgradeStatus { get; set; }

		[JsonAttrib(Name = "UPGRADE_END_TIME")]
		public DateTime UpgradeEndTime { get; set; }
	}
}
