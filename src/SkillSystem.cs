/*
 * Keeps one boxer's skills for a fight and plays out what they do. AddSkill files each skill in
 * its group and sends it to one of three places: the mega punch slot, the stance slot, or
 * ActiveSkillSystem for skills that ride on punches. SkillExecute marks the skill of the punch
 * being thrown, or hands the mega punch to a MegaPunchHandler. Update and the fight events tick
 * the buffs, cooldowns, timed super armor, VIP options and handler, then sync the handler's armor.
 * Both sources of super armor report through one SuperArmorSkill, and the timed source does so
 * only while mega punch armor is off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Champion.Skill;
using Evdebex.Skill;
using Marlboro.GearSet;
using Marlboro.MatchRound;

// A boxer's skills in a fight. Its skills come in groups (its own, its gear's): the stance skill shapes its idle
// and its synergies, the mega punch skill is played by a MegaPunchHandler, the other skills ride on its punches
// (ActiveSkillSystem picks one at the chance of its SkillExecute abilities when a punch is thrown, or a skill
// punch names its skill) and every skill's abilities count as the boxer's passives. The skill of the punch being
// thrown is the executing skill; its abilities are the execute abilities. A landed skill punch may put its buff on
// (BUFF: on its boxer; CLIENT: on the opponent) at the chance GameLogicFunc gives, and a SuperArmor ability gives
// its boxer super armor for that many seconds. The boxer's VIP options, the cooldowns that follow a groggy or a
// shock or a motion buff, and the buffs on the boxer are kept here too.
public class SkillSystem : CharacterComponent, RoundEventHandler, Champion.IPreloadable
{
	// Round seconds a kind of effect stays off after one ended.
	private static readonly Dictionary<SkillPrioritiesType, float> CooltimeSeconds = new Dictionary<SkillPrioritiesType, float>
	{
		{ SkillPrioritiesType.Groggy, 5f },
		{ SkillPrioritiesType.Shock, 3f },
		{ SkillPrioritiesType.MotionBuff, 3f },
	};

	/// <summary>
	/// AddSkill first removes any skill with the same id from every group, so an id is kept at most
	/// once across all groups.
	/// </summary>
	private readonly Dictionary<SkillGroup, List<BaseSkillItem>> groups = new Dictionary<SkillGroup, List<BaseSkillItem>>();
	/// <summary>
	/// Holds only skills that are neither stance nor mega punch and that have a Skill_Param and a
	/// defined Control.
	/// </summary>
	private readonly ActiveSkillSystem activeSkills;
	/// <summary>
	/// Loops that may end buffs walk a ToArray copy, so this list can change while they run.
	/// </summary>
	private readonly List<BaseBuff> buffs = new List<BaseBuff>();
	/// <summary>
	/// Holds the seconds left per kind of effect. A missing key or a value of 0 or less means that
	/// kind is ready again. Update counts it down, and round start and Reset clear it.
	/// </summary>
	private readonly Dictionary<SkillPrioritiesType, float> cooltimes = new Dictionary<SkillPrioritiesType, float>();
	/// <summary>
	/// Mega punch armor reports through Start/End(true) and the timed armor through
	/// Start/End(false).
	/// </summary>
	private readonly SuperArmorSkill _superArmorSkill;
	private readonly VIPOptionSystem _vipOptionSystem = new VIPOptionSystem();

	private BaseSkillItem _stanceSkill;
	private BaseSkillItem _megapunchSkill;
	private BaseSkillItem _executingSkill;
	private BaseSkillItem _lastUseSkill;
	/// <summary>
	/// The handler is reused while its type matches the mega punch attribute's type, and replaced
	/// when the type differs.
	/// </summary>
	private MegaPunchHandler megaPunchHandler;
	/// <summary>
	/// Holds the handler's super armor state as last seen, so UpdateMegaPunchArmor reacts only when
	/// that state changes.
	/// </summary>
	private bool megaPunchArmor;
	/// <summary>
	/// Holds the full length of the last timed super armor, which superArmorTime reports while mega
	/// punch armor is off.
	/// </summary>
	private float _superArmorTime;
	private float _superArmorLeftTime;

	/// <summary>
	/// Raised with true when AddBuff puts a buff on this boxer, and with false when OnBuffExit
	/// takes one out of the list.
	/// </summary>
	public event Action<Character, BuffItemData, bool> onBuff;

	// Super armor on or off (the boxer, on, from a mega punch).
	public event Action<Character, bool, bool> onSuperArmor
	{
		// Subscribers go straight to the SuperArmorSkill, so they hear both the mega punch armor
		// and the timed armor.
		add { _superArmorSkill.onChange += value; }
		remove { _superArmorSkill.onChange -= value; }
	}

	public SkillSystem(Character c)
		: base(c)
	{
		activeSkills = new ActiveSkillSystem(c);
		_superArmorSkill = new SuperArmorSkill(c);
	}

	public override bool enabled
	{
		get { return true; }
	}

	#region skills

	public BaseSkillItem stanceSkill { get { return _stanceSkill; } }
	public BaseSkillItem megapunchSkill { get { return _megapunchSkill; } }
	public BaseSkillItem executingSkill { get { return _executingSkill; } }
	public BaseSkillItem lastUseSkill { get { return _lastUseSkill; } }
	public SkillItemData executingSkillData { get { return _executingSkill != null ? _executingSkill.data : null; } }
	public SkillItemData lastUseSkillData { get { return _lastUseSkill != null ? _lastUseSkill.data : null; } }

	public bool hasMegaPunch
	{
		get { return GetMegaPunchAttribute() != null; }
	}

	// The boxer's stance beats the opponent's.
	public bool activeAdvantage
	{
		get
		{
			// Gives false when there is no opponent or when either boxer has no stance skill.
			Character opponent = GameManager.GetOpponent(target);
			BaseSkillItem opponentStance = opponent != null ? opponent.skillSystem.stanceSkill : null;
			if (_stanceSkill == null || opponentStance == null)
			{
				return false;
			}
			return SkillTable.Instance.IsAdvantageType(_stanceSkill.Skill_ID, opponentStance.Skill_ID);
		}
	}

	// The executing skill is linked to the boxer's stance.
	public bool activeSynergy
	{
		get
		{
			if (_stanceSkill == null || _executingSkill == null)
			{
				return false;
			}
			return SkillTable.Instance.IsLinkType(_stanceSkill.Skill_ID, _executingSkill.Skill_ID);
		}
	}

	private List<BaseSkillItem> GetGroup(SkillGroup group)
	{
		List<BaseSkillItem> list;
		// Creates and stores an empty list the first time a group is asked for, including from
		// RemoveSkill(group).
		if (!groups.TryGetValue(group, out list))
		{
			list = new List<BaseSkillItem>();
			groups.Add(group, list);
		}
		return list;
	}

	public void AddSkill(SkillGroup group, BaseSkillItem skill)
	{
		if (skill == null)
		{
			return;
		}
		SkillItemData data = skill.data;
		// A skill with no data is accepted only when it is a MegaPunchSkillItem.
		if (data == null && !(skill is MegaPunchSkillItem))
		{
			return;
		}
		// Re-adding an id moves it into this group. It also clears the stance or mega punch slot
		// held by the old skill, and ends a running mega punch when the old skill was the mega
		// punch.
		RemoveSkill(skill.Skill_ID);
		GetGroup(group).Add(skill);

		// This test runs before any use of data, because a MegaPunchSkillItem may have none.
		if (skill is MegaPunchSkillItem || (data != null && data.Skill_Type == SkillType.MEGA_PUNCH))
		{
			_megapunchSkill = skill;
			return;
		}
		// data is not null from here on: a data-less MegaPunchSkillItem returned above, and every
		// other skill without data returned at the first check.
		if (data.Skill_Type == SkillType.Stance)
		{
			_stanceSkill = skill;
			return;
		}
		// A skill failing this test stays in its group, so its abilities still count in
		// GetSkillAbilityValue, but it never rides on a punch.
		if (!string.IsNullOrEmpty(data.Skill_Param) && data.Control != SkillControlType.UNDEFINED)
		{
			activeSkills.Add(skill);
		}
	}

	public void AddSkills<T>(SkillGroup group, List<T> skills) where T : BaseSkillItem
	{
		if (skills == null)
		{
			return;
		}
		foreach (T skill in skills)
		{
			AddSkill(group, skill);
		}
	}

	// The group's skills become these.
	public void SetSkills<T>(SkillGroup group, List<T> skills) where T : BaseSkillItem
	{
		RemoveSkill(group);
		AddSkills(group, skills);
	}

	public void RemoveSkill(SkillGroup group)
	{
		// Walks a copy, because RemoveSkill(int) removes from this same list.
		foreach (BaseSkillItem skill in GetGroup(group).ToArray())
		{
			RemoveSkill(skill.Skill_ID);
		}
	}

	public void RemoveSkill(int skillId)
	{
		// Removes the first skill with the id from each group list and clears every slot that
		// pointed at it.
		foreach (List<BaseSkillItem> list in groups.Values)
		{
			BaseSkillItem skill = list.Find(s => s.Skill_ID == skillId);
			if (skill == null)
			{
				continue;
			}
			list.Remove(skill);
			if (skill == _stanceSkill)
			{
				_stanceSkill = null;
			}
			else if (skill == _megapunchSkill)
			{
				// EndMegaPunch runs while the slot is still set, because it clears the executing
				// skill by comparing it with _megapunchSkill.
				EndMegaPunch();
				_megapunchSkill = null;
			}
			else if (skill.data != null && !string.IsNullOrEmpty(skill.data.Skill_Param))
			{
				activeSkills.Remove(skill);
			}
			if (skill == _executingSkill)
			{
				_executingSkill = null;
			}
			if (skill == _lastUseSkill)
			{
				_lastUseSkill = null;
			}
		}
	}

	public void RemoveAll()
	{
		// Runs first for the same reason. Buffs, cooldowns and the timed armor are left as they
		// are, while Reset handles those.
		EndMegaPunch();
		groups.Clear();
		activeSkills.Clear();
		_stanceSkill = null;
		_megapunchSkill = null;
		_executingSkill = null;
		_lastUseSkill = null;
	}

	public BaseSkillItem GetSkillItem(int skillId)
	{
		foreach (List<BaseSkillItem> list in groups.Values)
		{
			BaseSkillItem skill = list.Find(s => s.Skill_ID == skillId);
			if (skill != null)
			{
				return skill;
			}
		}
		return null;
	}

	public List<BaseSkillItem> GetAllSkillItem()
	{
		List<BaseSkillItem> all = new List<BaseSkillItem>();
		foreach (List<BaseSkillItem> list in groups.Values)
		{
			all.AddRange(list);
		}
		return all;
	}

	// The skill of a skill punch (by its attack's name).
	public BaseSkillItem FindSkillByAttackName(string attackName)
	{
		return activeSkills.Find(attackName);
	}

	// A skill riding on a punch of this kind, picked at the skills' chances (or none).
	public BaseSkillItem CheckSkillAppearRateUp(SkillControlType control)
	{
		if (control == SkillControlType.UNDEFINED)
		{
			return null;
		}
		return activeSkills.Random(control);
	}

	#endregion

	#region execution

	public void SkillExecute(BaseSkillItem skill)
	{
		if (skill == null)
		{
			return;
		}
		// The mega punch sets the executing and last-use skills only inside StartMegaPunch. When
		// there is no attribute or one is already playing, nothing changes.
		if (skill == _megapunchSkill)
		{
			StartMegaPunch();
			return;
		}
		_executingSkill = skill;
		_lastUseSkill = skill;
	}

	public void ResetSkillExecute()
	{
		_executingSkill = null;
	}

	// A new punch begins: the last skill used is forgotten.
	public void ResetLastUse()
	{
		_lastUseSkill = null;
	}

	// The sum of the values of an ability over a skill's abilities at its levels.
	private static float GetAbilityValue(BaseSkillItem skill, SkillAbilityType type)
	{
		SkillItemData data = skill != null ? skill.data : null;
		if (data == null)
		{
			return 0f;
		}
		float value = 0f;
		// Each of the three ability groups is read at its own level. For example, two abilities of
		// this type worth 2 and 3 in group 1 and one worth 1 in group 3 give 6.
		for (int group = 1; group <= 3; group++)
		{
			int level = skill.GetAbilityGroupLevel(group);
			foreach (int abilityId in data.GetAbilityIds(group))
			{
				SkillAbilityItemData ability = SkillTable.Instance.GetSkillAbilityItemData(abilityId, level);
				if (ability != null && ability.AbilityType == type)
				{
					value += ability.AbilityValue;
				}
			}
		}
		return value;
	}

	public float GetSkillExecuteAbility(SkillAbilityType type)
	{
		// Gives 0 while no skill is executing.
		return GetAbilityValue(_executingSkill, type);
	}

	// A passive ability: its values over every skill of the boxer.
	public float GetSkillAbilityValue(SkillAbilityType type)
	{
		float value = 0f;
		// Includes the stance and mega punch skills, since every group is walked.
		foreach (List<BaseSkillItem> list in groups.Values)
		{
			foreach (BaseSkillItem skill in list)
			{
				value += GetAbilityValue(skill, type);
			}
		}
		return value;
	}

	// The effects of the executing skill's punch, on the boxer.
	public void SpawnSkillEffect()
	{
		AttackAttribute attack = target.curAttack;
		if (_executingSkill == null || attack == null || AttackAttributeTable.instance == null)
		{
			return;
		}
		// The effects are looked up by the current attack's ID and created on the boxer's own game
		// object.
		string[] effects = AttackAttributeTable.instance.GetSkillEffect(attack.ID);
		if (effects == null)
		{
			return;
		}
		foreach (string effectName in effects)
		{
			EffectObject effect = EffectObject.Create(target.cachedGameObject, effectName);
			if (effect != null)
			{
				effect.Play();
			}
		}
	}

	#endregion

	#region mega punch

	private MegaPunchAttribute GetMegaPunchAttribute()
	{
		if (_megapunchSkill == null || AttackAttributeTable.instance == null)
		{
			return null;
		}
		return AttackAttributeTable.instance.GetMegaPunchAttribute(_megapunchSkill.Skill_ID);
	}

	private static MegaPunchHandler CreateHandler(MegaPunchType type, Character boxer)
	{
		switch (type)
		{
			case MegaPunchType.Control: return new MegaPunchControl(boxer);
			case MegaPunchType.Buff: return new MegaPunchBuff(boxer);
			case MegaPunchType.NonControlCombo: return new MegaPunchNonControlCombo(boxer);
			// Any mega punch type other than the three named here gets the non-control handler.
			default: return new MegaPunchNonControl(boxer);
		}
	}

	private void StartMegaPunch()
	{
		MegaPunchAttribute attribute = GetMegaPunchAttribute();
		// A second start while one is playing is ignored, and the executing skill keeps its value.
		if (attribute == null || isPlayingMegaPunch)
		{
			return;
		}
		if (megaPunchHandler == null || megaPunchHandler.megapunchType != attribute.megaPunchType)
		{
			megaPunchHandler = CreateHandler(attribute.megaPunchType, target);
		}
		_executingSkill = _megapunchSkill;
		_lastUseSkill = _megapunchSkill;
		// The handler is initialised with the attribute on every start, whether it is new or
		// reused.
		megaPunchHandler.Init(attribute);
		megaPunchHandler.Start();
		// The handler may be in super armor from its start, so the armor is synced straight away.
		UpdateMegaPunchArmor();
	}

	public void EndMegaPunch()
	{
		// When no mega punch is playing, the handler is not touched. The method still clears a
		// mega punch executing skill and syncs the armor.
		if (megaPunchHandler != null && megaPunchHandler.isPlaying)
		{
			megaPunchHandler.Stop();
		}
		if (_executingSkill != null && _executingSkill == _megapunchSkill)
		{
			_executingSkill = null;
		}
		UpdateMegaPunchArmor();
	}

	public bool isPlayingMegaPunch
	{
		get { return megaPunchHandler != null && megaPunchHandler.isPlaying; }
	}

	public bool isAttackingMegaPunch
	{
		get { return megaPunchHandler != null && megaPunchHandler.isPlaying && megaPunchHandler.isAttacking; }
	}

	public bool dontRestoreBackground
	{
		get { return megaPunchHandler != null && megaPunchHandler.dontRestoreBackground; }
	}

	// The boxer takes no command while its mega punch plays.
	public bool blockCommands
	{
		get { return megaPunchHandler != null && megaPunchHandler.blockCommands; }
	}

	private void UpdateMegaPunchArmor()
	{
		// This runs after each handler step and again at the end of every Update, but it calls
		// Start or End only when the state changes.
		bool armor = megaPunchHandler != null && megaPunchHandler.isSuperArmor;
		if (armor == megaPunchArmor)
		{
			return;
		}
		megaPunchArmor = armor;
		if (armor)
		{
			_superArmorSkill.Start(true);
		}
		else
		{
			_superArmorSkill.End(true);
		}
	}

	#endregion

	#region super armor

	public SuperArmorSkill superArmorSkill
	{
		get { return _superArmorSkill; }
	}

	public bool isSuperArmor
	{
		get { return megaPunchArmor || _superArmorLeftTime > 0f; }
	}

	public float superArmorTime
	{
		// While mega punch armor is on, this and superArmorLeftTime report the handler's timer
		// instead of the timed armor's.
		get { return megaPunchArmor ? megaPunchHandler.superArmorTime : _superArmorTime; }
	}

	public float superArmorLeftTime
	{
		get { return megaPunchArmor ? megaPunchHandler.superArmorLeftTime : _superArmorLeftTime; }
	}

	private static SkillAbilityType GetSuperArmorAbility(AttackType type)
	{
		switch (type)
		{
			case AttackType.Jab: return SkillAbilityType.SuperArmorJab;
			case AttackType.Hook: return SkillAbilityType.SuperArmorHook;
			case AttackType.Uppercut: return SkillAbilityType.SuperArmorUppercut;
			// Attack types other than these three ask for the None ability.
			default: return SkillAbilityType.None;
		}
	}

	private void StartSuperArmor(float seconds)
	{
		if (seconds <= 0f)
		{
			return;
		}
		// A new timed armor restarts at its own length even while one runs. For example, 2 seconds
		// left and a new 1.5 gives 1.5 left. Start is reported only when the armor turns on and
		// mega punch armor is off.
		bool wasOn = _superArmorLeftTime > 0f;
		_superArmorTime = seconds;
		_superArmorLeftTime = seconds;
		if (!wasOn && !megaPunchArmor)
		{
			_superArmorSkill.Start(false);
		}
	}

	private void EndSuperArmor()
	{
		// Does nothing when no timed armor is running.
		if (_superArmorLeftTime <= 0f)
		{
			return;
		}
		_superArmorLeftTime = 0f;
		if (!megaPunchArmor)
		{
			_superArmorSkill.End(false);
		}
	}

	#endregion

	#region buffs

	public List<BaseBuff> GetActivatedBuffList()
	{
		// Returns the live list, not a copy.
		return buffs;
	}

	public bool isTextSpawned
	{
		get { return buffs.Exists(b => b.isTextSpawned); }
	}

	public bool CheckBuffActivated(SkillAbilityType mainAbilityType)
	{
		return buffs.Exists(b => b.MainAbilityType == mainAbilityType);
	}

	// The value of an ability of the running buff that does mainAbilityType (0 without one).
	public float GetBuffAbilityValue(SkillAbilityType mainAbilityType, SkillAbilityType checkAbilityType)
	{
		float value = 0f;
		foreach (BaseBuff buff in buffs)
		{
			if (buff.MainAbilityType == mainAbilityType)
			{
				// When several running buffs share the main type, their values add up.
				value += buff.GetAbilityValue(checkAbilityType);
			}
		}
		return value;
	}

	// Puts a skill's buff on: BUFF on this boxer, CLIENT on the opponent, Debuff on this boxer.
	public void AddBuff(BaseSkillItem skillItem)
	{
		SkillItemData data = skillItem != null ? skillItem.data : null;
		if (data == null)
		{
			return;
		}
		BuffItemData buffData = null;
		// A skill with no buff data puts nothing on.
		if (!SkillExtension.TryGetBuffItemData(ref buffData, skillItem, data))
		{
			return;
		}
		List<SkillAbilityItemData> abilities = SkillExtension.GetBuffAbilityList(skillItem, data, buffData);
		// A CLIENT buff goes through the opponent's own AddBuff, so the opponent's cooldowns and
		// buff groups decide it. With no opponent, nothing is added.
		if (buffData.BuffType == BuffType.CLIENT)
		{
			Character opponent = GameManager.GetOpponent(target);
			if (opponent != null)
			{
				opponent.skillSystem.AddBuff(buffData, abilities);
			}
			return;
		}
		AddBuff(buffData, abilities);
	}

	// Puts a buff on this boxer; a running buff of its group makes way for it.
	public void AddBuff(BuffItemData buffData, List<SkillAbilityItemData> abilities)
	{
		if (buffData == null)
		{
			return;
		}
		SkillPrioritiesType priority;
		// Only motion-buff and shock main types are gated by a cooldown. GetPriority gives false
		// for every other type, so their default Groggy value is never checked here.
		if (GetPriority(buffData.MainAbilityType, out priority) && !CheckCompletedSkillCooltime(priority))
		{
			return;
		}
		// A GroupID of 0 means the buff has no group and stacks. Otherwise every running buff of
		// the same group exits before the new one enters.
		if (buffData.GroupID != 0)
		{
			foreach (BaseBuff running in buffs.ToArray())
			{
				if (running.GroupId == buffData.GroupID)
				{
					running.OnExit();
				}
			}
		}
		BaseBuff buff = CreateBuff(buffData, abilities);
		// The buff is in the list before its OnEnter runs.
		buffs.Add(buff);
		buff.OnEnter();
		if (onBuff != null)
		{
			onBuff(target, buffData, true);
		}
	}

	private BaseBuff CreateBuff(BuffItemData data, List<SkillAbilityItemData> abilities)
	{
		Action<BaseBuff> onExit = OnBuffExit;
		// Picks the buff class by main ability type, and any other type gets a plain BaseBuff.
		switch (data.MainAbilityType)
		{
			case SkillAbilityType.AttackSpeedDownActive:
			case SkillAbilityType.AttackSpeedDown:
				return new AttackSpeedBuff(target, data, abilities, onExit);
			case SkillAbilityType.shock:
			case SkillAbilityType.ShockActive:
				return new ConcussionBuff(target, data, abilities, onExit);
			case SkillAbilityType.WeavingBlockActive:
			case SkillAbilityType.EVADE_BAN:
				return new WeavingBlockBuff(target, data, abilities, onExit);
			case SkillAbilityType.BuffAbilityByRage:
			case SkillAbilityType.BuffAbilityByRageJab:
			case SkillAbilityType.BuffAbilityByRageHook:
			case SkillAbilityType.BuffAbilityByRageUppercut:
				return new RageDamageIncreaseBuff(target, data, abilities, onExit);
			case SkillAbilityType.IgnoreRageDamageJab:
			case SkillAbilityType.IgnoreRageDamageHook:
			case SkillAbilityType.IgnoreRageDamageUppercut:
				return new AngerIgnorePainBuff(target, data, abilities, onExit);
			default:
				return new BaseBuff(target, data, abilities, onExit);
		}
	}

	private static bool GetPriority(SkillAbilityType mainAbilityType, out SkillPrioritiesType priority)
	{
		switch (mainAbilityType)
		{
			case SkillAbilityType.resurrection:
			case SkillAbilityType.speedchange:
			case SkillAbilityType.invincibility:
			case SkillAbilityType.stealth:
			case SkillAbilityType.bleeding:
				priority = SkillPrioritiesType.MotionBuff;
				return true;
			case SkillAbilityType.shock:
				priority = SkillPrioritiesType.Shock;
				return true;
			default:
				priority = SkillPrioritiesType.Groggy;
				return false;
		}
	}

	private void OnBuffExit(BaseBuff buff)
	{
		// A buff that is not in the list raises no event, so each buff taken out is reported once.
		if (!buffs.Remove(buff))
		{
			return;
		}
		if (onBuff != null)
		{
			onBuff(target, buff.buffItemData, false);
		}
	}

	// Takes off the buffs of a kind on this boxer (Boxer, CLIENT) or on the opponent (Opponent); whether any went.
	public bool RemoveBuffFromType(BuffType buffType, BuffTarget targetType)
	{
		if (targetType == BuffTarget.Opponent)
		{
			Character opponent = GameManager.GetOpponent(target);
			// Asks the opponent's system to remove its own buffs of the kind, and gives false when
			// there is no opponent.
			return opponent != null && opponent.skillSystem.RemoveBuffFromType(buffType, BuffTarget.Boxer);
		}
		bool removed = false;
		foreach (BaseBuff buff in buffs.ToArray())
		{
			if (buff.buffItemData != null && buff.buffItemData.BuffType == buffType)
			{
				buff.OnExit();
				removed = true;
			}
		}
		return removed;
	}

	// Every buff on the boxer comes off.
	public void OnRemoveBuff()
	{
		foreach (BaseBuff buff in buffs.ToArray())
		{
			buff.OnExit();
		}
		// Clearing afterwards leaves the list empty whatever the exits did.
		buffs.Clear();
	}

	private void RemoveBuffs(BaseBuff.RemoveFlag flag)
	{
		foreach (BaseBuff buff in buffs.ToArray())
		{
			if (buff.CheckRemoveFlag(flag))
			{
				buff.OnExit();
			}
		}
	}

	// Rage: the boxer's skills with a rage buff put it on.
	public void OnRage()
	{
		foreach (BaseSkillItem skill in GetAllSkillItem())
		{
			// A skill qualifies by its BuffAbilityByRage value over all three ability groups. Its
			// buff then still faces the cooldown and group rules in AddBuff.
			if (GetAbilityValue(skill, SkillAbilityType.BuffAbilityByRage) > 0f)
			{
				AddBuff(skill);
			}
		}
	}

	// A landed skill punch puts its buff on at its invoke chance.
	private void TryInvokeBuff(AttackResult result)
	{
		SkillItemData data = executingSkillData;
		if (data == null)
		{
			return;
		}
		int abilityLevel = 0;
		SkillAbilityItemData invokeAbility = null;
		BuffItemData buffData = null;
		// A BuffAttack skill takes its first ability at its first ability level as the invoke
		// ability. Any other skill finds its invoke ability first and then the buff that ability
		// leads to.
		if (data.Skill_Type == SkillType.BuffAttack)
		{
			if (!SkillExtension.TryGetBuffItemData(ref buffData, _executingSkill, data))
			{
				return;
			}
			invokeAbility = SkillTable.Instance.GetSkillAbilityItemData(data.AbilityId_01(), _executingSkill.AbilityLevel_1);
		}
		else
		{
			if (!SkillExtension.TryGetNonBuffTypeAbility(ref abilityLevel, ref invokeAbility, _executingSkill, data))
			{
				return;
			}
			if (!SkillExtension.TryGetBuffItemData(ref buffData, _executingSkill, data, invokeAbility))
			{
				return;
			}
		}
		float chance = GameLogicFunc.CalcInvokeChance(result.hitter, result.target, data, invokeAbility, buffData);
		// The chance is in percent, so a chance of 25 puts the buff on about once in four landed
		// hits.
		if (chance.RandomPercent())
		{
			AddBuff(_executingSkill);
		}
	}

	#endregion

	#region cooltime

	public void ApplySkillCooltime(SkillPrioritiesType type)
	{
		float seconds;
		// A kind missing from CooltimeSeconds gets 0 and is ready at once. For example, Groggy is
		// set to 5 and becomes ready after Update has taken off 5 round seconds.
		CooltimeSeconds.TryGetValue(type, out seconds);
		cooltimes[type] = seconds;
	}

	public bool CheckCompletedSkillCooltime(SkillPrioritiesType type)
	{
		float left;
		// A kind that was never applied counts as ready.
		return !cooltimes.TryGetValue(type, out left) || left <= 0f;
	}

	#endregion

	#region vip

	public VIPOptionSystem vipOptionSystem
	{
		get { return _vipOptionSystem; }
	}

	// The round's start: the boxer's VIP options for the round.
	public void InitSkillAbility(VipOption option, Character boxer)
	{
		_vipOptionSystem.Init(option);
	}

	public void ResetVip()
	{
		_vipOptionSystem.Reset();
	}

	public bool VIPOptionActivated(VIPOptionSystem.abilityType type)
	{
		return _vipOptionSystem.IsActivated(type);
	}

	public float CalcVIPAbilityValue(VIPOptionSystem.abilityType type)
	{
		return _vipOptionSystem.CalcValue(type);
	}

	public void OnDownRecoveryComplete(bool vipExecute)
	{
		_vipOptionSystem.OnDownRecoveryComplete(vipExecute);
	}

	#endregion

	#region preload

	// The effects the boxer's skill punches show.
	public void CompilePreloads(HashSet<string> preloads)
	{
		if (preloads == null || AttackAttributeTable.instance == null)
		{
			return;
		}
		// The effects are looked up by attack name rather than ID. Empty names are skipped, and
		// the set removes repeats.
		foreach (BaseSkillItem skill in GetAllSkillItem())
		{
			foreach (string attackName in GetAttackNames(skill))
			{
				string[] effects = AttackAttributeTable.instance.GetSkillEffect(attackName);
				if (effects == null)
				{
					continue;
				}
				foreach (string effect in effects)
				{
					if (!string.IsNullOrEmpty(effect))
					{
						preloads.Add(effect);
					}
				}
			}
		}
	}

	private static IEnumerable<string> GetAttackNames(BaseSkillItem skill)
	{
		// Yields three names: Skill_Param itself, and Skill_Param joined by an underscore to each
		// side's name from GameManager.GetSideName. It yields nothing when there is no data or no
		// param.
		SkillItemData data = skill.data;
		if (data == null || string.IsNullOrEmpty(data.Skill_Param))
		{
			yield break;
		}
		yield return data.Skill_Param;
		yield return string.Format("{0}_{1}", data.Skill_Param, GameManager.GetSideName(SideType.Left));
		yield return string.Format("{0}_{1}", data.Skill_Param, GameManager.GetSideName(SideType.Right));
	}

	// What the boxer's skills need loaded: their attacks, the mega punch and the buffs' cut-scenes.
	public void Compile(GameObject owner, PreloadData data)
	{
		// Both flags are passed as they are to each attack's Compile.
		bool isPlayer = target == GameManager.player;
		bool isMine = GameManager.IsPlayer(target);
		foreach (BaseSkillItem skill in GetAllSkillItem())
		{
			foreach (string attackName in GetAttackNames(skill))
			{
				AttackAttribute attack = AttackAttributeTable.GetAttack(attackName);
				if (attack != null)
				{
					attack.Compile(isPlayer, isMine, data);
				}
			}
			SkillItemData skillData = skill.data;
			BuffItemData buffData = null;
			// The same buff data lookup that AddBuff uses decides which cut-scene, animation and
			// effects are loaded.
			if (skillData != null && SkillExtension.TryGetBuffItemData(ref buffData, skill, skillData))
			{
				data.AddSequence(buffData.SequenceName);
				data.AddAnimation(buffData.AnimName);
				data.AddEffect(buffData.EffectNamePC);
				data.AddEffect(buffData.EffectNameNPC);
			}
		}
		MegaPunchAttribute megapunch = GetMegaPunchAttribute();
		if (megapunch != null)
		{
			megapunch.Compile(owner, data);
		}
	}

	#endregion

	#region component

	public override void Update()
	{
		// Every timer here runs on round time, not frame time.
		float delta = GameTime.deltaRoundTime;
		foreach (BaseBuff buff in buffs.ToArray())
		{
			buff.OnUpdate();
		}
		// Walks a copy of the keys, because setting a value while enumerating the dictionary's own
		// keys is not allowed.
		foreach (SkillPrioritiesType type in new List<SkillPrioritiesType>(cooltimes.Keys))
		{
			cooltimes[type] = Mathf.Max(0f, cooltimes[type] - delta);
		}
		if (_superArmorLeftTime > 0f)
		{
			_superArmorLeftTime = Mathf.Max(0f, _superArmorLeftTime - delta);
			// When the timed armor runs out during a mega punch's armor, End is not reported,
			// since the boxer still has super armor.
			if (_superArmorLeftTime <= 0f && !megaPunchArmor)
			{
				_superArmorSkill.End(false);
			}
		}
		_vipOptionSystem.Update(delta);
		if (megaPunchHandler != null && megaPunchHandler.isPlaying)
		{
			megaPunchHandler.Update();
		}
		// Syncing last means an armor change the handler makes this frame is reported in the same
		// frame.
		UpdateMegaPunchArmor();
	}

	public override void Reset()
	{
		// Clears everything but the skills themselves. The mega punch ends first, while the skill
		// slots are still set.
		EndMegaPunch();
		OnRemoveBuff();
		EndSuperArmor();
		cooltimes.Clear();
		_executingSkill = null;
		_lastUseSkill = null;
		_vipOptionSystem.Reset();
	}

	public override void Stop()
	{
		EndMegaPunch();
	}

	public override void OnAttackResult(AttackResult result)
	{
		// The buffs and a playing handler see every attack result, whichever boxer threw the
		// punch.
		foreach (BaseBuff buff in buffs.ToArray())
		{
			buff.OnAttackResult(result);
		}
		if (megaPunchHandler != null && megaPunchHandler.isPlaying)
		{
			megaPunchHandler.OnAttackResult(result);
			UpdateMegaPunchArmor();
		}
		// Only this boxer's own landed hit with a non-mega-punch skill goes on. Super armor is
		// started before the buff is tried.
		if (result.hitter != target || !result.isHit || _executingSkill == null || _executingSkill == _megapunchSkill)
		{
			return;
		}
		AttackAttribute attack = target.curAttack;
		if (attack != null)
		{
			StartSuperArmor(GetSkillExecuteAbility(GetSuperArmorAbility(attack.type)));
		}
		TryInvokeBuff(result);
	}

	public override void OnHitDown(Character downer)
	{
		if (megaPunchHandler != null && megaPunchHandler.isPlaying)
		{
			megaPunchHandler.OnHitDown(downer);
			UpdateMegaPunchArmor();
		}
		// When this boxer goes down it loses its OnDown buffs and its timed armor. When the
		// opponent goes down, the VIP options are told.
		if (downer == target)
		{
			RemoveBuffs(BaseBuff.RemoveFlag.OnDown);
			EndSuperArmor();
		}
		else if (downer == GameManager.GetOpponent(target))
		{
			_vipOptionSystem.OnOpponentDown();
		}
	}

	public override void OnAttackHitEnd()
	{
		if (megaPunchHandler != null && megaPunchHandler.isPlaying)
		{
			megaPunchHandler.OnAttackHitEnd();
		}
	}

	public override void OnAttackEnd()
	{
		if (megaPunchHandler != null && megaPunchHandler.isPlaying)
		{
			megaPunchHandler.OnAttackEnd();
		}
	}

	#endregion

	#region rounds

	public void OnRoundStart()
	{
		// Clearing here means no cooldown carries over from the last round.
		cooltimes.Clear();
	}

	public void OnRoundEnd()
	{
		EndMegaPunch();
		// Only buffs flagged for round end are removed, so the others carry over into the next
		// round.
		RemoveBuffs(BaseBuff.RemoveFlag.OnRoundEnd);
		EndSuperArmor();
		_executingSkill = null;
	}

	// The punch that knocked a boxer down is over when the round goes on.
	public void OnRoundResumeAfterDown()
	{
		_executingSkill = null;
	}

	public void OnStartGame(MatchType matchType)
	{
		// Both the start and the end of a game reset the boxer through Reset.
		Reset();
	}

	public void OnEndGame()
	{
		Reset();
	}

	#endregion
}
