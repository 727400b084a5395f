using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.Stat;

namespace Marlboro.Common
{
	// The game's rules of prices, experience and stat limits, computed from the tables: the constants
	// (ConstantTable), the glove level-up steps (GearUpgradeTable) and the game's named settings
	// (GameCustomTable rows named in each rule).
	public static class CommonLogicFunc
	{
		// How many times a glove's level limit can be broken.
		public const int LimitBreakCount = 5;

		private static double Constant(ConstantsType type)
		{
			double value;
			ConstantTable.Items.TryGetValue(type, out value);
			return value;
		}

		private static float Custom(string name)
		{
			Marlboro.GameCustomData.GameCustomData data = Marlboro.GameCustomData.GameCustomTable.Instance.FindOne(name);
			return data != null ? data.GetFloat() : 0f;
		}

		private static GearItemData GearData(GearItem gear)
		{
			return gear != null ? GearItemTable.Instance.Get(gear.id) : null;
		}

		public static int GetCurrentLimitBreakCount(GearItem gear)
		{
			return gear != null ? Mathf.Clamp(gear.LimitBreak, 0, LimitBreakCount) : 0;
		}

		// The level a glove may reach now: its top level, raised by LimitBreak_Term for each limit broken.
		public static int GetGearCurMaxUpgradeLevel(GearItem gear)
		{
			GearItemData data = GearData(gear);
			if (data == null)
			{
				return 1;
			}
			return data.GetMaxLevel() + GetCurrentLimitBreakCount(gear) * (int)Constant(ConstantsType.LimitBreak_Term);
		}

		// The top trained level of a stat: its StatusMaxValue_* constant.
		public static int GetMaxStatLevel(StatType type)
		{
			ConstantsType constant;
			if (!MaxValueConstants.TryGetValue(type, out constant))
			{
				return 0;
			}
			return (int)Constant(constant);
		}

		private static readonly Dictionary<StatType, ConstantsType> MaxValueConstants = new Dictionary<StatType, ConstantsType>
		{
			{ StatType.POWER_JAB, ConstantsType.StatusMaxValue_Power_Jab },
			{ StatType.POWER_HOOK, ConstantsType.StatusMaxValue_Power_Hook },
			{ StatType.POWER_UPPERCUT, ConstantsType.StatusMaxValue_Power_Uppercut },
			{ StatType.RESIST_JAB, ConstantsType.StatusMaxValue_Resist_Jab },
			{ StatType.RESIST_HOOK, ConstantsType.StatusMaxValue_Resist_Hook },
			{ StatType.RESIST_UPPERCUT, ConstantsType.StatusMaxValue_Resist_Uppercut },
			{ StatType.COMBINATION_JAB, ConstantsType.StatusMaxValue_Combination_Jab },
			{ StatType.COMBINATION_HOOK, ConstantsType.StatusMaxValue_Combination_Hook },
			{ StatType.COMBINATION_UPPERCUT, ConstantsType.StatusMaxValue_Combination_Uppercut },
			{ StatType.CRITICAL_JAB, ConstantsType.StatusMaxValue_Critical_Jab },
			{ StatType.CRITICAL_HOOK, ConstantsType.StatusMaxValue_Critical_Hook },
			{ StatType.CRITICAL_UPPERCUT, ConstantsType.StatusMaxValue_Critical_Uppercut },
			{ StatType.SPEED_JAB, ConstantsType.StatusMaxValue_Speed_Jab },
			{ StatType.SPEED_HOOK, ConstantsType.StatusMaxValue_Speed_Hook },
			{ StatType.SPEED_UPPERCUT, ConstantsType.StatusMaxValue_Speed_Uppercut },
			{ StatType.HEALTH, ConstantsType.StatusMaxValue_Health },
			{ StatType.DP_RECOVERY, ConstantsType.StatusMaxValue_Recovery },
		};

		// How many levels gloves may add to a stat over its trained top (GLOVE_STAT_MAX_RATE of it).
		public static int GetMaxGloveStatLevel(StatType type)
		{
			return Mathf.RoundToInt(GetMaxStatLevel(type) * Custom("GLOVE_STAT_MAX_RATE"));
		}

		public static bool IsStatLimitBreak(StatItem stat, int playerLevel)
		{
			return stat != null && stat.STAT_LEVEL >= GetMaxStatLevel(stat.STAT_ID) && playerLevel > 0;
		}

		// A stat's value at a level: health grows from ORIGNAL_HEALTH by HEALTH_INCREASE_RATE of it a level (as the
		// fight's GameLogicFunc.CalcHealth), speeds by SPEED_INCREASE_RATE a level, the others one point a level;
		// times the scale.
		public static float GetStatLevelToValue(StatType type, int level, float scale = 1f)
		{
			float value;
			switch (type)
			{
				case StatType.HEALTH:
					value = global::GameLogicFunc.CalcHealth(level, level);
					break;
				case StatType.SPEED_JAB:
				case StatType.SPEED_HOOK:
				case StatType.SPEED_UPPERCUT:
					value = (float)(Constant(ConstantsType.SPEED_INCREASE_RATE) * level);
					break;
				default:
					value = level;
					break;
			}
			return scale == 0f ? value : value * scale;
		}

		// As a profile shows it: the added value of the levels, health without its base.
		public static float GetStatLevelToValue_forProfile(StatType type, int level, float scale)
		{
			if (type == StatType.HEALTH)
			{
				return (global::GameLogicFunc.CalcHealth(level, level) - global::GameLogicFunc.CalcHealth(0, 0)) * scale;
			}
			return GetStatLevelToValue(type, level, scale);
		}

		private static GearUpgradeItemData UpgradeStep(GearItem gear)
		{
			GearItemData data = GearData(gear);
			return data != null ? GearUpgradeTable.Instance.Get(data.rarity, gear.level) : null;
		}

		// The experience a material glove gives: its own step's experience (times its level), plus
		// GLOVE_UPGRADE_FEE_BONUS_RATE more when the staff bonus is on.
		public static long GetGloveLevelUpExp(GearItem target, GearItem material, bool staffBonus)
		{
			GearUpgradeItemData step = UpgradeStep(material);
			long exp = step != null ? (long)step.exp * Math.Max(1, material.level) : 0;
			if (staffBonus)
			{
				exp += (long)(exp * Custom("GLOVE_UPGRADE_FEE_BONUS_RATE"));
			}
			return exp;
		}

		// The gold a glove level-up costs per material: the target's step price.
		public static long GetGloveLevelUpPrice(GearItem target, GearItem material)
		{
			GearUpgradeItemData step = UpgradeStep(target);
			return step != null && material != null ? step.price : 0;
		}

		public static long GetGloveLevelUpPrice(GearItem target, List<GearItem> materials)
		{
			long price = 0;
			if (materials != null)
			{
				foreach (GearItem material in materials)
				{
					price += GetGloveLevelUpPrice(target, material);
				}
			}
			return price;
		}

		// Grade-up: GEAR_GRADE_UP_PRICE times the gear's grade.
		public static int GetGearGradeUpPrice(GearItemData data)
		{
			return data != null ? Mathf.RoundToInt(Custom("GEAR_GRADE_UP_PRICE") * data.rarity) : 0;
		}

		// Selling: GLOVE_SELL_PRICE times grade times level.
		public static int GetGloveSellCost(GearItem gear, GearItemData data)
		{
			if (gear == null || data == null)
			{
				return 0;
			}
			return Mathf.RoundToInt(Custom("GLOVE_SELL_PRICE") * data.rarity * Math.Max(1, gear.level));
		}

		// Dismantling: GEAR_DISMANTLE_COUNT coins a grade.
		public static int GetGearDismantleCount(GearItem gear, GearItemData data)
		{
			if (gear == null || data == null)
			{
				return 0;
			}
			return Mathf.RoundToInt(Custom("GEAR_DISMANTLE_COUNT") * data.rarity);
		}

		// The coins an option change may be paid with instead (the dismantle worth of the gear).
		public static int GetGearCanDismantleOCoinCount(bool all, GearItem gear, GearItemData data)
		{
			int count = GetGearDismantleCount(gear, data);
			return all ? count * 2 : count;
		}

		// Changing options: GEAR_OPTION_CHANGE_PRICE gold times the grade; with all (the option tabs' hard change of
		// the values, checked against cash) GEAR_OPTION_VALUE_CHANGE_PRICE cash times the grade.
		public static int GetGearOptionChangePrice(bool all, GearItem gear, GearItemData data)
		{
			if (gear == null || data == null)
			{
				return 0;
			}
			return Mathf.RoundToInt(Custom(all ? "GEAR_OPTION_VALUE_CHANGE_PRICE" : "GEAR_OPTION_CHANGE_PRICE") * data.rarity);
		}

		// Combining two gloves: GEAR_COMBINE_PRICE times the sum of their grades.
		public static int CalcGearCombinePrice(GearItem gear, GearItem material)
		{
			GearItemData gearData = GearData(gear);
			GearItemData materialData = GearData(material);
			int grades = (gearData != null ? gearData.rarity : 0) + (materialData != null ? materialData.rarity : 0);
			return Mathf.RoundToInt(Custom("GEAR_COMBINE_PRICE") * grades);
		}

		// The chance (percent) that a combine raises the grade: GLOVE_COMBINE_RARITY_UP_RATE less per grade of the
		// material; none for a target that has no grade-up glove (GradeUpID 0).
		public static int GetGloveCombineRarityUpRate(GearItem target, GearItem material)
		{
			GearItemData data = GearData(material);
			GearItemData targetData = GearData(target);
			if (data == null || targetData == null || targetData.GradeUpID == 0)
			{
				return 0;
			}
			return Mathf.Clamp(100 - Mathf.RoundToInt(Custom("GLOVE_COMBINE_RARITY_UP_RATE") * data.rarity), 0, 100);
		}

		// The n-th instant recovery costs INSTANT_HP_RECOVERY_PRICE times n+1.
		public static long CalcImmediatelyRecoveryMoeny(int usedCount)
		{
			return (long)(Custom("INSTANT_HP_RECOVERY_PRICE") * (usedCount + 1));
		}

		// A rotation product's price rises by ROTATION_PRICE_RATE for each one bought before.
		public static int GetRotationPrice(int basePrice, int boughtCount, int buyCount)
		{
			float rate = Custom("ROTATION_PRICE_RATE");
			double total = 0;
			for (int i = 0; i < buyCount; i++)
			{
				total += basePrice * (1.0 + rate * (boughtCount + i));
			}
			return (int)Math.Round(total);
		}

		// Finishing a skill upgrade now: the gold price scaled to the time left (SKILL_IMMEDIATE_RATE a minute).
		public static long GetSkillImmediatlyPriceWithGoldPrice(long goldPrice, double workSeconds)
		{
			return (long)Math.Ceiling(goldPrice * Custom("SKILL_IMMEDIATE_RATE") * Math.Max(0.0, workSeconds) / 60.0);
		}

		// Diamonds that buy a currency amount (CURRENCY_EXCHANGE_RATE per diamond).
		public static long GetCurrencyExchangeDiaCost(long amount)
		{
			float rate = Custom("CURRENCY_EXCHANGE_RATE");
			return rate > 0f ? (long)Math.Ceiling(amount / rate) : 0;
		}

		// A costume set's upgrade: COSTUME_SET_UPGRADE_PRICE times grade times the next level.
		public static int GetCostumeSetUpgradePrice(int rarity, int level)
		{
			return Mathf.RoundToInt(Custom("COSTUME_SET_UPGRADE_PRICE") * rarity * (level + 1));
		}

		// A match's grade: a loss is D; a win by knock-down by round MatchResult_Grade_SS is SS, by
		// MatchResult_Grade_S is S, by MatchResult_Grade_A is A; any other win is B.
		public static Marlboro.MatchRound.MatchResultGrade GetMatchResultGrade(int roundCount, bool isWin, bool isKoDown)
		{
			if (!isWin)
			{
				return Marlboro.MatchRound.MatchResultGrade.D_RANK;
			}
			if (isKoDown)
			{
				if (roundCount <= (int)Constant(ConstantsType.MatchResult_Grade_SS)) return Marlboro.MatchRound.MatchResultGrade.SS;
				if (roundCount <= (int)Constant(ConstantsType.MatchResult_Grade_S)) return Marlboro.MatchRound.MatchResultGrade.S;
				if (roundCount <= (int)Constant(ConstantsType.MatchResult_Grade_A)) return Marlboro.MatchRound.MatchResultGrade.A;
			}
			return Marlboro.MatchRound.MatchResultGrade.B;
		}

		// The stat each stat-raising skill ability (LeftHandAttackPower to WeavingStrength: its value is a number of
		// stat levels) raises: the left hand's power is the jab's; weaving is the defence against hooks.
		private static readonly Dictionary<Evdebex.Skill.SkillAbilityType, StatType> SkillVariationStats = new Dictionary<Evdebex.Skill.SkillAbilityType, StatType>
		{
			{ Evdebex.Skill.SkillAbilityType.LeftHandAttackPower, StatType.POWER_JAB },
			{ Evdebex.Skill.SkillAbilityType.WeavingStrength, StatType.RESIST_HOOK },
		};

		public static StatType GetStatTypeFromSkillVariation(Evdebex.Skill.SkillAbilityType abilityType)
		{
			StatType type;
			if (!SkillVariationStats.TryGetValue(abilityType, out type))
			{
				throw new ArgumentOutOfRangeException("abilityType", abilityType, "not a stat-raising skill ability");
			}
			return type;
		}

		// Bots (opponents the server makes up) have member numbers below BOT_MEMBER_IDX_MAX.
		public static bool IsBotData(long memberIdx)
		{
			return memberIdx > 0 && memberIdx < (long)Custom("BOT_MEMBER_IDX_MAX");
		}
	}
}
