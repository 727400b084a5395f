using System.Collections.Generic;
using Champion.Skill;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.UserData;
using Marlboro.Vip;

namespace Marlboro.GameItem
{
	// What a boxer is, whoever plays it (the player, an opponent, an NPC): name, level, country, member number,
	// AI, trained stats, skills and their preset, sponsor, and the gear in each slot. The kinds of boxer give
	// what differs: their play data, their match delay key, their body shape, their gear and how much HP a down
	// takes from them.
	public class BaseCharacterData
	{
		protected string _Name;
		protected int _Level;
		protected string _country;
		protected long _memberIdx;
		protected int _AiIndex;
		public StatData _Stats;
		protected VipInfo _vipInfo;
		protected List<BaseSkillItem> _skills = new List<BaseSkillItem>();
		protected SkillPreset _skillPreset;
		protected GamePlayData _basePlayData;

		public string name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public int level
		{
			get { return _Level; }
			set { _Level = value; }
		}

		public string Country
		{
			get { return _country; }
			set { _country = value; }
		}

		public long memberIdx
		{
			get { return _memberIdx; }
			set { _memberIdx = value; }
		}

		// The AI that plays the boxer (an AiTable id).
		public int aiUID
		{
			get { return _AiIndex; }
			set { _AiIndex = value; }
		}

		public StatData stats
		{
			get { return _Stats; }
			set { _Stats = value; }
		}

		public VipInfo vipInfo
		{
			get { return _vipInfo; }
		}

		public List<BaseSkillItem> skills
		{
			get { return _skills; }
		}

		public SkillPreset skillPreset
		{
			get { return _skillPreset; }
		}

		public virtual GamePlayData playData
		{
			get { return _basePlayData; }
			set { _basePlayData = value; }
		}

		// The key a match's start delay is looked up by: the boxer's level.
		public virtual int delayId
		{
			get { return _Level; }
		}

		public virtual string bodyShape
		{
			get { return null; }
		}

		public virtual bool isBot
		{
			get { return false; }
		}

		// The gear in a slot (1 the main glove, then the others); none by default.
		public virtual GearItem GetGearItem(int slotIndex)
		{
			return null;
		}

		// The share of HP a down takes: the game's DOWN_REDUCE_HP_RATIO setting.
		public virtual float GetDownReduceHp()
		{
			Marlboro.GameCustomData.GameCustomData data = Marlboro.GameCustomData.GameCustomTable.Instance.FindOne("DOWN_REDUCE_HP_RATIO");
			return data != null ? data.GetFloat() : 0f;
		}

		// The boxer's skills and their slots (the preset the slots make).
		public void SetSkills<T>(List<T> skills, List<SkillSlotItem> slots) where T : BaseSkillItem
		{
			_skills = skills != null ? skills.ConvertAll<BaseSkillItem>(s => s) : new List<BaseSkillItem>();
			_skillPreset = slots != null ? new SkillPreset(slots) : null;
		}

		public BaseCharacterData Clone()
		{
			BaseCharacterData copy = (BaseCharacterData)MemberwiseClone();
			copy._skills = new List<BaseSkillItem>(_skills);
			return copy;
		}
	}
}
