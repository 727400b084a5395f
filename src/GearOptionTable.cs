using UnityEngine;
using System;
using System.Collections.Generic;

using Marlboro.GameItem;
using Marlboro.StringTable;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.Common;
using Marlboro.Xml;

public static class GearOptionTable
{
	public static Marlboro.GameItem.GearOptionTable Instance { get { return Marlboro.GameItem.GearOptionTable.Instance; } }

	static Dictionary<int,GearOption> options = null;

	#region 옵션 타입별 함수
	static Dictionary<GearOptionType, GearOption.GearOptionFunc> funcTable = null;

	private delegate object[] OptionParamFunc(GearOptionType optionType, string optionParam);
	static Dictionary<GearOptionType, OptionParamFunc> optionNameParamTable = null;

	// 옵션 이름
	public static string GetOptionName(GearOptionType optionType, string optionParam)
	{
		var optionTable = Marlboro.GameItem.GearOptionTable.Instance;
		string optionString = optionTable.GetOptionName(optionType);
		if (string.IsNullOrEmpty(optionString) == true)
		{
			return null;
		}

		object[] optionParams = null;
		OptionParamFunc func = null;
		optionNameParamTable.TryGetValue(optionType, out func);
		if (func != null)
			optionParams = func(optionType, optionParam);
		else
			optionParams = new object[] { optionParam };

		if (StringTable.Instance.IsExist(optionString) == true)
		{
			optionString = StringTable.Instance.Format(optionString, optionParams);
		}
		else
		{
			optionString = StringTable.Instance.GetItem(string.Format(optionString, optionParams));
		}

		return optionString;
	}
	
	// 옵션 자세이름
	public static string GetOptionDetailDesc(GearOptionType optionType, string optionParam)
	{
		var optionTable = Marlboro.GameItem.GearOptionTable.Instance;
		string optionString = optionTable.GetOptionDetailDesc(optionType);
		if (string.IsNullOrEmpty(optionString) == true)
		{
			return null;
		}

		object[] optionParams = null;
		OptionParamFunc func = null;
		optionNameParamTable.TryGetValue(optionType, out func);
		if (func != null)
			optionParams = func(optionType, optionParam);
		else
			optionParams = new object[] { optionParam };

		if (StringTable.Instance.IsExist(optionString) == true)
		{
			optionString = StringTable.Instance.Format(optionString, optionParams);
		}
		else
		{
			optionString = StringTable.Instance.GetItem(string.Format(optionString, optionParams));
		}

		return optionString;
	}

	static object[] GetOptionNameSkill(GearOptionType optionType, string optionParam)
	{
		object[] optionParams = null;
		SkillItemData data = null;
		if (TryParse(optionParam, out data))
		{
			optionParams = new object[] { StringTable.Instance.GetItem(data.Name) };
		}
		return optionParams;
	}

	static object[] GetOptionNameStat(GearOptionType optionType, string optionParam)
	{
		object[] optionParams = null;
		StatType stat;
		if (TryParse(optionParam, out stat))
		{
			optionParams = new object[] { stat };
		}
		return optionParams;
	}

	static object[] GetOptionNameAttackType(GearOptionType optionType, string optionParam)
	{
		object[] optionParams = null;
		SkillAttackType attackType = SkillAttackType.Invalid;
		if (TryParse(optionParam, out attackType))
		{
			optionParams = new object[] { StringTableExtension.GetAttackName(
				StringTable.Instance, attackType) };
		}
		return optionParams;
	}
	#endregion

	#region Manager
	public static GearOption Find(int optionID)
	{
		if (options == null)
			Load();

		if (options == null)
			return null;

		GearOption option = null;
		options.TryGetValue(optionID, out option);
		return option;
	}

	static void InitFuncTable()
	{
		funcTable = new Dictionary<GearOptionType, GearOption.GearOptionFunc>();

		// 장착 장비가 직접적으로 챔피언 스탯에 영향을 주는 옵션
		// HP, MP... 구역이 일치하지 않아서 공용 옵션 타입 하나로 처리해보려 한다.

		funcTable.Add(GearOptionType.Stat, ApplyStat);
		funcTable.Add(GearOptionType.AllAttackTimeUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.LightweightAttackHasteUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.AllAttackHasteUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.BonsteyRessurection, ApplySkill);
		funcTable.Add(GearOptionType.InvincibleTimeUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.AirAttackTimeUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.SkillDamageUp, ApplySkillDamage);
		funcTable.Add(GearOptionType.RageInitGauge, ApplyRageInitGauge);
		funcTable.Add(GearOptionType.SlideTimeUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.DodgeTimeUp, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.AllAttackSpinKick, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.RageGaugeIncreaseOnGuard, ApplyRageGaugeIncreaseOnGuard);
		funcTable.Add(GearOptionType.RageGaugeIncreaseOnEvadeMegaPunch, ApplyRageGaugeIncreaseOnEvadeMegaPunch);
		funcTable.Add(GearOptionType.DamageRecoveryOnGuard, ApplyDamageRecoveryOnGuard);
		funcTable.Add(GearOptionType.ShortHookAddMoveTime, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.LongHookAddMoveTime, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.UpperAddMoveTime, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.NpcStatDown, ApplyNpcStatDown);

		// 체력 비례
		funcTable.Add(GearOptionType.FeedbackRate, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.FeedbackDecay, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.NormalDefenseRate, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.CriticalDefenseRate, ApplySpecialExtraLevel);
		// 장착 장비가 챔피언과 직접 상호작용하면서 챔피언에게 적용이 되는 특수한 효과 옵션
		// 챔피언 스탠스 + 스킬 시너지. 스탠스 지정으로 버프 가능
		funcTable.Add(GearOptionType.CountermasterBonus, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.GroggyHuntBonus, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.LuckyPunchBonus, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.CountermasterBonusTime, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.GroggyHuntBonusTime, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.LuckyPunchBonusTime, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.StaminaBurnning, ApplyStanceSkillSynergy);
		funcTable.Add(GearOptionType.StaminaBurnningTime, ApplyStanceSkillSynergy);

		// 스탯 개별
		funcTable.Add(GearOptionType.SP, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.PR, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.Gut, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.CriticalAttackPower, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.CriticalDefencePower, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.CounterAttackPower, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.LuckyPoint, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.GroggyHuntAttackPower, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.bulletDashPower, ApplySpecialExtraLevel);
		funcTable.Add(GearOptionType.BloodA, ApplySpecialExtraLevel);

		funcTable[GearOptionType.AttackTypeStat] = ApplyStatAttackType;
		funcTable[GearOptionType.AddKill] = ApplyStatAttackType;
		funcTable[GearOptionType.AttackDistanceUp] = ApplyStatAttackType;
		funcTable[GearOptionType.ReducePowerByAttackType] = ApplyStatAttackType;
		funcTable[GearOptionType.AttackTypeByPowerUp] = ApplyStatAttackType;

		optionNameParamTable = new Dictionary<GearOptionType, OptionParamFunc>();
		optionNameParamTable[GearOptionType.BonsteyRessurection] = GetOptionNameSkill;
		optionNameParamTable[GearOptionType.SkillDamageUp] = GetOptionNameSkill;
		optionNameParamTable[GearOptionType.Stat] = GetOptionNameStat;
		optionNameParamTable[GearOptionType.NpcStatDown] = GetOptionNameStat;
		optionNameParamTable[GearOptionType.AttackTypeStat] = GetOptionNameAttackType;
		optionNameParamTable[GearOptionType.AddKill] = GetOptionNameAttackType;
		optionNameParamTable[GearOptionType.AttackDistanceUp] = GetOptionNameAttackType;
		optionNameParamTable[GearOptionType.ReducePowerByAttackType] = GetOptionNameAttackType;
		optionNameParamTable[GearOptionType.AttackTypeByPowerUp] = GetOptionNameAttackType;
	}

	public static void Load()
	{
		var container = XmlUtil.GetContainer(typeof(GearOptionContainer)) as GearOptionContainer;
		if (container == null)
			return;

		if (funcTable == null)
			InitFuncTable();

		options = new Dictionary<int, GearOption>();
		foreach (GearOption option in container.items)
		{
			if (options.ContainsKey(option.ID))
				continue;

			GearOption.GearOptionFunc func = null;
			funcTable.TryGetValue(option.Type, out func);
			option.Init(func);
			options.Add(option.ID, option);
		}
	}

	#endregion

	#region 옵션 기능
	static void ApplyStat(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null || option.paramInt.HasValue == false)
			return;

		if (option.Type != GearOptionType.Stat)
			return;

		StatType stat = (StatType)option.paramInt;

		if (stat == StatType.ALLATTACKPOWER)
		{
			// 데미지 스탯은 따로 증가시켜준다
			StatType[] stats = new StatType[16];
			for (int i = 0; i < stats.Length; i++)
				stats[i] = (StatType)i;
			chr.stats.AddExtraLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_ATTACK_SP)
		{
			StatType[] stats = new StatType[] { StatType.PUNCH_SP, StatType.KICK_SP, StatType.SPECIAL_SP };
			chr.stats.AddExtraLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_ATTACK_PR)
		{
			StatType[] stats = new StatType[] { StatType.PUNCH_PR, StatType.KICK_PR, StatType.SPECIAL_PR };
			chr.stats.AddExtraLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_ATTACK_GUT)
		{
			StatType[] stats = new StatType[] { StatType.PUNCH_GUT, StatType.KICK_GUT, StatType.SPECIAL_GUT };
			chr.stats.AddExtraLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_GROGGY_ANGER_AIRATK)
		{
			StatType[] stats = new StatType[] { StatType.GROGGY_ATK_SP, StatType.ANGER_ATK_SP, StatType.AIRATTACK_SP };
			chr.stats.AddExtraLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_COUNTER_DASH)
		{
			StatType[] stats = new StatType[] { StatType.COUNTER_SP, StatType.DASH_ATTACK_SP };
			chr.stats.AddExtraLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else
		{
			chr.stats.AddExtraLevel(stat, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
	}

	static void ApplyNpcStatDown(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null || option.paramInt.HasValue == false)
			return;

		if (option.Type != GearOptionType.NpcStatDown)
			return;

		StatType stat = (StatType)option.paramInt;

		if (stat == StatType.ALLATTACKPOWER)
		{
			// 데미지 스탯은 따로 증가시켜준다
			StatType[] stats = new StatType[16];
			for (int i = 0; i < stats.Length; i++)
				stats[i] = (StatType)i;
			chr.stats.AddNpcStatDownLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_ATTACK_SP)
		{
			StatType[] stats = new StatType[] { StatType.PUNCH_SP, StatType.KICK_SP, StatType.SPECIAL_SP };
			chr.stats.AddNpcStatDownLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_ATTACK_PR)
		{
			StatType[] stats = new StatType[] { StatType.PUNCH_PR, StatType.KICK_PR, StatType.SPECIAL_PR };
			chr.stats.AddNpcStatDownLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_ATTACK_GUT)
		{
			StatType[] stats = new StatType[] { StatType.PUNCH_GUT, StatType.KICK_GUT, StatType.SPECIAL_GUT };
			chr.stats.AddNpcStatDownLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_GROGGY_ANGER_AIRATK)
		{
			StatType[] stats = new StatType[] { StatType.GROGGY_ATK_SP, StatType.ANGER_ATK_SP, StatType.AIRATTACK_SP };
			chr.stats.AddNpcStatDownLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else if (stat == StatType.ALLATTACKPOWER_COUNTER_DASH)
		{
			StatType[] stats = new StatType[] { StatType.COUNTER_SP, StatType.DASH_ATTACK_SP };
			chr.stats.AddNpcStatDownLevel(stats, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
		else
		{
			chr.stats.AddNpcStatDownLevel(stat, Mathf.Max(0, option.GetValueFromLevelIndex(level)));
		}
	}

	// 특수 스탯을 '챔피언'에 적용시킨다
	static void ApplySpecialExtraLevel(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		chr.stats.AddSpecialExtraLevel(option.Type, option.GetValueFromLevelIndex(level));
	}

	// 특수 스탯 - 챔피언 스탠스 + 스킬 시너지. 스탠스 지정으로 버프 가능
	static void ApplyStanceSkillSynergy(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		string stance = string.Empty;

		switch(option.Type)
		{
			case GearOptionType.CountermasterBonus:
			case GearOptionType.CountermasterBonusTime:
				stance = SkillTable.Instance.COUNTERMASTER;
				break;
			case GearOptionType.GroggyHuntBonus:
			case GearOptionType.GroggyHuntBonusTime:
				stance = SkillTable.Instance.GROGGYHUNT;
				break;
			case GearOptionType.LuckyPunchBonus:
			case GearOptionType.LuckyPunchBonusTime:
				stance = SkillTable.Instance.LUCKYPUNCH;
				break;
			case GearOptionType.StaminaBurnning:
			case GearOptionType.StaminaBurnningTime:
				stance = SkillTable.Instance.STAMANABURNING;
				break;
		}

		if (stance != string.Empty)
			chr.stats.AddStanceSkillSynergy(option.Type, stance, (SkillAttackType)
				int.Parse(option.Param), option.GetValueFromLevelIndex(level));
		else
		{
#if UNITY_EDITOR
			Debug.LogError("스킬 종류별 시너지 옵션 목록에 일치하는 타입 없슴");
#endif
		}
	}

	static void ApplySkill(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || chr.skillSystem == null || option == null)
			return;

		if (option.Type != GearOptionType.BonsteyRessurection)
			return;

		if (option.paramInt.HasValue == true)
		{
			int paramInt = option.paramInt.Value;
			int optionValue = option.GetOptionValue(level);
			int optionMaxLevel = option.GetOptionValueMaxLevel();

			MegaPunchSkillItem skillItem = new MegaPunchSkillItem();
			skillItem.Set(paramInt, optionValue, optionMaxLevel);
			chr.skillSystem.AddSkill(Champion.Skill.SkillGroup.Gear, skillItem);
		}
	}

	static void ApplySkillDamage(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		if (option.Type != GearOptionType.SkillDamageUp)
			return;

		int skillID = Convert.ToInt32(option.Param);
		chr.stats.AddOptionValue(option.Type, skillID, option.GetValueFromLevelIndex(level));
	}

	static void ApplyRageInitGauge(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		if (option.Type != GearOptionType.RageInitGauge)
			return;

		int optionValue = option.GetValueFromLevelIndex(level);
		float value = Mathf.Clamp01(optionValue * 0.01f);
		chr.SetRageInitGauge(value);
	}

	static void ApplyRageGaugeIncreaseOnGuard(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		int optionValue = option.GetValueFromLevelIndex(level);
		float increase = GameLogicFunc.Option.CalcRageIncreaseOnGuard(optionValue);

		var rageSystem = chr.GetCharacterComponent<RageSystem>() as RageSystem;
		if (rageSystem != null)
		{
			rageSystem.AddGaugeIncreaseOnGuard(increase);
		}
	}

	static void ApplyRageGaugeIncreaseOnEvadeMegaPunch(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		int optionValue = option.GetValueFromLevelIndex(level);
		float increase = GameLogicFunc.Option.CalcRageIncreaseOnEvadeMegaPunch(optionValue);

		var rageSystem = chr.GetCharacterComponent<RageSystem>() as RageSystem;
		if (rageSystem != null)
		{
			rageSystem.AddGaugeIncreaseOnEvadeMegaPunch(increase);
		}
	}

	static void ApplyDamageRecoveryOnGuard(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		int optionValue = option.GetValueFromLevelIndex(level);
		float optionParam = float.Parse(option.Param);
		float duration = Mathf.Max(1.0f, optionValue * 0.01f);

		var damageRecovery = chr.GetCharacterComponent<DamageRecovery>() as DamageRecovery;
		if (damageRecovery != null)
		{
			damageRecovery.IncreaseRecoveryOnGuard(optionParam, duration);
		}
	}

	static void ApplyStatAttackType(object target, GearOption option, int level)
	{
		Character chr = target as Character;
		if (chr == null || option == null)
			return;

		SkillAttackType attackType = SkillAttackType.Invalid;
		if (TryParse(option.Param, out attackType) == false)
			return;

		int value = option.GetValueFromLevelIndex(level);
		switch (attackType)
		{
			case SkillAttackType.All:
				for (SkillAttackType attack = SkillAttackType.Jab; attack <= SkillAttackType.SPSuper; attack++)
				{
					chr.stats.AddOptionValue(option.Type, (int)attack, value);
				}
				break;
			default:
				chr.stats.AddOptionValue(option.Type, (int)attackType, value);
				break;
		}
	}
	#endregion

	#region 연산자 (Parsing)
	// 등급별 제목 아이콘
	public static string GetRarityIconName(int rarity)
	{
		return string.Format("optiongrade{0}", rarity);
	}
	// 등급별 제목문자 색깔
	public static string GetRarityColorStringID(int rarity)
	{
		return string.Format("Popup_GlovesInfo_GlovesOption_{0}color", rarity);
	}

	static bool TryParse(string optionParam, out SkillItemData data)
	{
		data = null;
		int skillId = 0;
		if (string.IsNullOrEmpty(optionParam) == false &&
			int.TryParse(optionParam, out skillId))
		{
			data = SkillManager.instance.GetSkillItemData(skillId);
		}
		return (data != null);
	}

	static bool TryParse(string optionParam, out StatType stat)
	{
		stat = StatType.PUNCH_SP;
		int statInt = 0;
		if (string.IsNullOrEmpty(optionParam) == false &&
			int.TryParse(optionParam, out statInt))
		{
			stat = (StatType)statInt;
			return true;
		}
		return false;
	}

	static bool TryParse(string optionParam, out AttackType attack)
	{
		attack = AttackType.Invalid;
		int attackInt = 0;
		if (string.IsNullOrEmpty(optionParam) == false &&
			int.TryParse(optionParam, out attackInt))
		{
			attack = (AttackType)attackInt;
			return true;
		}
		return false;
	}
	
	static bool TryParse(string optionParam, out SkillAttackType type)
	{
		type = SkillAttackType.Invalid;
		int typeInt = 0;
		if (string.IsNullOrEmpty(optionParam) == false &&
			int.TryParse(optionParam, out typeInt))
		{
			type = (SkillAttackType)typeInt;
			return true;
		}
		return false;
	}

	// 옵션 값 (강화도를 넣으면 그에 해당하는 값을 적절히 문자열화 한다.)
	public static string GetOptionValueString(int optionID, int optionLevel)
	{
		GearOption option = Find(optionID);
		if (option == null)
			return string.Empty;

		return GetOptionValueString(option.Type, option.Param, option.GetValueFromLevelIndex(optionLevel));
	}

	public static int GetIntervalStatValue(StatType statType, int value)
	{
		return (int)CommonLogicFunc.GetStatLevelToValue_forProfile(statType, value, 1);
	}

	public static string GetOptionValueString(GearOptionType optionType, string optionParam, int value)
	{
		var optionTable = Marlboro.GameItem.GearOptionTable.Instance;
		string optionString = optionTable.GetOptionValueDesc(optionType);
		if (StringTable.Instance.IsExist(optionString) == false)
			return null;

		object[] optionParams = null;
		switch (optionType)
		{
			case GearOptionType.SkillLevelUp:
				{
					SkillItemData data = null;
					if (TryParse(optionParam, out data))
					{
						optionParams = new object[]
						{
							SkillExtension.GetSkillAbilityDesc(data.Skill_ID, 0, value, null)
						};
					}
				}
				break;
			case GearOptionType.Stat:
			case GearOptionType.NpcStatDown:
				StatType stat;
				if (TryParse(optionParam, out stat))
				{
					optionParams = new object[] { GetIntervalStatValue(stat, value) };
				}
				break;
			case GearOptionType.RageGaugeIncreaseOnGuard:
				optionParams = new object[] { GameLogicFunc.Option.CalcRageIncreaseOnGuard(value) };
				break;
			default:
				if ((int)optionType > 10000)
				{
					optionParams = new object[] { value * 0.001f };
				}
				else
				{
					optionParams = new object[] { value };
				}
				break;
		}

		return StringTable.Instance.Format(optionString, optionParams);
	}

	public static string GetIconName(this GearOption option)
	{
		string iconText = null;
		switch (option.Type)
		{
			case GearOptionType.SkillLevelUp:
				SkillItemData data = null;
				if (option.paramInt.HasValue == true)
				{
					SkillTable.Items.TryGetValue(option.paramInt.Value, out data);
					if (data != null)
					{
						iconText = data.Skill_ImgName;
					}
				}
				break;
		}
		return iconText;
	}

	public static int GetOptionValue(GearOptionType optionType, string optionParam, int value)
	{
		switch (optionType)
		{
			case GearOptionType.SkillLevelUp:
				{
					int paramInt = 0;
					if (int.TryParse(optionParam, out paramInt) == true)
					{
						var data = SkillTable.Instance.Get(paramInt);
						if (data == null)
							return 0;

						List<SkillAbilityItemData> dataAbilityData = null;
						dataAbilityData = data.GetAbilityData(1);
						return (int)(dataAbilityData[value].GetAbilityValue());
					}
				}
				break;
			case GearOptionType.Stat:
				{
					StatType target = (StatType)int.Parse(optionParam);
					value = GetIntervalStatValue(target, value);
					return value;
				}
			case GearOptionType.NpcStatDown:
				{
					StatType target = (StatType)int.Parse(optionParam);
					value = GetIntervalStatValue(target, value);
					return 0;
				}

		}
		return 0;
	}

	// 장비 아이템 데이터. 해당 그룹의 옵션 가져온다.
	public static GearOption FindOption(GearItemData gearData, GearOptionGroupType type)
	{
		if (gearData == null ||
			gearData.OptionGroupIDs == null ||
			gearData.OptionGroupIDs.Count == 0)
			return null;

		for (int optionGroupIndex = 0; optionGroupIndex < gearData.OptionGroupIDs.Count; optionGroupIndex++)
		{
			int groupID = gearData.OptionGroupIDs[optionGroupIndex];
			Dictionary<int, GearOption> item = Marlboro.GameItem.GearOptionTable.Instance.GetOptionGroup(groupID);
			foreach (var opt in item.Values)
			{
				if (opt.GroupType == type)
					return opt;
			}
		}

		return null;
	}

	// 장비 아이템 데이터. 해당 그룹 타입의 옵션을 모두 가져온다.
	public static GearOption[] FindOptions(GearItemData gearData, GearOptionGroupType type)
	{
		if (gearData == null ||
			gearData.OptionGroupIDs == null ||
			gearData.OptionGroupIDs.Count == 0)
			return null;

		List<GearOption> bundle = new List<GearOption>();
		for (int optionGroupIndex = 0; optionGroupIndex < gearData.OptionGroupIDs.Count; optionGroupIndex++)
		{
			int groupID = gearData.OptionGroupIDs[optionGroupIndex];
			Dictionary<int, GearOption> item = Marlboro.GameItem.GearOptionTable.Instance.GetOptionGroup(groupID);
			foreach (var opt in item.Values)
			{
				if (opt.GroupType == type)
					bundle.Add(opt);
			}
		}

		return bundle.ToArray();
	}

	public static GearOption FindOption(GearItem gear, GearOptionGroupType type)
	{
		if (gear == null ||
			gear.Options == null ||
			gear.Options.Count == 0)
			return null;



		for (int optionGroupIndex = 0; optionGroupIndex < gear.Options.Count; optionGroupIndex++)
		{
			GearOption item = gear.Options[optionGroupIndex];

			if(item != null && item.GroupType == type)
				return item;
		}

		return null;
	}

	public static GearOption[] FindOptions(GearItem gear, GearOptionGroupType type)
	{
		if (gear == null ||
			gear.Options == null ||
			gear.Options.Count == 0)
			return null;

		List<GearOption> bundle = new List<GearOption>();
		for (int optionGroupIndex = 0; optionGroupIndex < gear.Options.Count; optionGroupIndex++)
		{
			GearOption item = gear.Options[optionGroupIndex];

			if (item != null && item.GroupType == type)
				bundle.Add(item);
		}

		return bundle.ToArray();
	}

	public static List<GearOption> GetSortOptions( GearItem item )
	{
		List<GearOption> sortOptions = new List<GearOption>();

		if(item.Options.Count <= 0) return null;

		sortOptions.Add(item.Options[0]); // 0 base default option

		// matiral option
		var list = item.Options.FindAll( (GearOption option) =>
		{
			return option.GroupType == GearOptionGroupType.BaseCreateAttach;
		});

		if(list != null)
		{
			sortOptions.AddRange(list);
		}

		// enchant & root option
		list = item.Options.FindAll( (GearOption option) =>
		{
			return (option.GroupType != GearOptionGroupType.Equip && option.GroupType != GearOptionGroupType.BaseCreateAttach);
		});

		if(list != null)
		{
			sortOptions.AddRange(list);
		}

		return sortOptions;
	}
}
#endregion
