using System.Collections.Generic;
using Champion.Skill;
using Evdebex.Skill;
using MaldivesUnity;
using Marlboro.Clan;
using Marlboro.GameItem;
using Marlboro.Vip;
using UnityEngine;

namespace Marlboro.Replay
{
	/// <summary>
	/// What the match preview screens show of a boxer (the player or the opponent): who it is, its
	/// gloves, armor, skills and sponsor, and the boxer object in the scene.
	/// </summary>
	public class stOpponentData
	{
		public OpponentType type;

		public string name = string.Empty;

		public string url = string.Empty;

		public string country = string.Empty;

		public long memberIdx = -1;

		public long trophy;

		public GearItem mainGlove;

		public List<GearItem> subGloves;

		public List<GearItem> armor;

		public List<BaseSkillItem> skills;

		public SkillPreset skillPreset;

		public List<ClanSkillItem> clanSkills;

		public ClanSkillSlotItem clanSkillSlot;

		public VipInfo vipInfo;

		public Texture picture;

		public Character character;

		public BodyShapeType bodyType;
	}
}
