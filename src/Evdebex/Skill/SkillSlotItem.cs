using MaldivesUnity.LitJson;

namespace Evdebex.Skill
{
	// A slot of one of the player's skill presets and the skill equipped in it (SkillExtension.defaultSkillId
	// when empty), as the server sends it (SKILL_SLOTS, SLOT_DATA).
	public class SkillSlotItem
	{
		[JsonAttrib(Name = "SKILL_PRESET_IDX")]
		public byte SkillPresetIdx { get; set; }

		[JsonAttrib(Name = "SLOT_IDX")]
		public byte SlotIdx { get; set; }

		[JsonAttrib(Name = "SKILL_ID")]
		public int EquippedSkillId { get; set; }

		public SkillSlotItem()
		{
			EquippedSkillId = SkillExtension.defaultSkillId;
		}

		public bool IsEquipped
		{
			get { return EquippedSkillId > 0; }
		}
	}
}
