/*
 * Decides what a single punch does. CalcAttackResult is the central path: it checks, in a fixed
 * order, whether the target evaded, the hitter threw a mega punch, the target was trying a clinch,
 * or the target was blocking, and then possibly upgrades the outcome to MegaArmor or SuperArmor.
 * It then passes the outcome to the Damage calculations and builds an AttackResult. The file also
 * turns skill abilities and gear options into chances for on-hit effects such as shock,
 * attack-speed-down, weaving block, weaving stuck and life drain. Per-attack-type lookup tables
 * map each punch type to the matching resist or bonus ability. A few helpers read groggy and
 * clinch timing constants.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Evdebex;
using Marlboro.Xml;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Constants;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.Common;

using Random = UnityEngine.Random;

using System;

public static partial class GameLogicFunc
{
	#region Damage Ratio

	/// <summary>
	/// Per-punch damage multipliers, indexed by the integer value of AttackType minus one. Other
	/// code in this class scales passive values by them, for example GetSkillSynergyDamage and
	/// CalcRateSkillAdvantage.
	/// </summary>
	public static float[] DamageRateByHook = new float[]
	{
		0.221f,		// jab
		1.0f,		// hook
		1.4746313f,	// uppercut
	};

	public static float GetDamageRateByHook(AttackType type)
	{
		// An AttackType value of 1 reads entry 0 and a value of 3 reads entry 2. Any value outside
		// 1–3, including Invalid, returns 0, so the damage it scales drops to nothing.
		int index = (int)type - 1;
		if (index < 0 || index >= DamageRateByHook.Length)
			return 0.0f;
		return DamageRateByHook[index];
	}

	#endregion



	#region Invoke Chance (스킬 유발 확률 계산)

	/// <summary>
	/// Signature shared by the per-buff chance calculators, so that CalcInvokeChance can pick one
	/// from the table below by the buff's main ability type.
	/// </summary>
	private delegate float CalcInvokeChanceFunc(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility);
	/// <summary>
	/// Buff types that have no entry here fall back to the raw ability value in CalcInvokeChance,
	/// with no resistance applied.
	/// </summary>
	private static Dictionary<SkillAbilityType, CalcInvokeChanceFunc> invokeChanceFuncTable = new Dictionary<SkillAbilityType, CalcInvokeChanceFunc>()
	{
		{ SkillAbilityType.ShockActive,			CalcShockChance },
		{ SkillAbilityType.AttackSpeedDownActive,		CalcAttackSpeedDownChance },
		{ SkillAbilityType.WeavingBlockActive,		CalcWeavingBlockChance },
		{ SkillAbilityType.WeavingStuckActive,		CalcWeavingStuckChance },
	};

	/// <summary>
	/// Flat shock resistance per punch type. CalcShockChance subtracts it from the shock chance as
	/// it stands.
	/// </summary>
	private static Dictionary<AttackType, SkillAbilityType> ShockResistValues = new Dictionary<AttackType, SkillAbilityType>()
	{
		{ AttackType.Jab,		SkillAbilityType.StunResistJab },
		{ AttackType.Hook,		SkillAbilityType.StunResistHook },
		{ AttackType.Uppercut,	SkillAbilityType.StunResistUppercut },
	};

	/// <summary>
	/// Proportional shock resistance per punch type. CalcShockChance uses it as a percentage of the
	/// shock chance.
	/// </summary>
	private static Dictionary<AttackType, SkillAbilityType> ShockResistRates = new Dictionary<AttackType, SkillAbilityType>()
	{
		{ AttackType.Jab,		SkillAbilityType.ShockResistRateJab },
		{ AttackType.Hook,		SkillAbilityType.ShockResistRateHook },
		{ AttackType.Uppercut,	SkillAbilityType.ShockResistRateUppercut },
	};

	private static Dictionary<AttackType, SkillAbilityType> AttackSpeedDownResists = new Dictionary<AttackType, SkillAbilityType>()
	{
		{ AttackType.Jab,		SkillAbilityType.AttackSpeedDownResistJab},
		{ AttackType.Hook,		SkillAbilityType.AttackSpeedDownResistHook},
		{ AttackType.Uppercut,	SkillAbilityType.AttackSpeedDownResistUppercut},
	};

	private static Dictionary<AttackType, SkillAbilityType> WeavingBlockResists = new Dictionary<AttackType, SkillAbilityType>()
	{
		{ AttackType.Jab,		SkillAbilityType.WeavingBlockResistJab },
		{ AttackType.Hook,		SkillAbilityType.WeavingBlockResistHook },
		{ AttackType.Uppercut,	SkillAbilityType.WeavingBlockResistUppercut },
	};

	/// <summary>
	/// Life-drain abilities the hitter can have for each punch type. CalcVampireDP reads them, and
	/// VampireResistsAbilities holds the target's counterpart.
	/// </summary>
	private static Dictionary<AttackType, SkillAbilityType> VampireAbilities = new Dictionary<AttackType, SkillAbilityType>
	{
		{ AttackType.Jab,		SkillAbilityType.VampiricJab},
		{ AttackType.Hook,		SkillAbilityType.VampiricHook},
		{ AttackType.Uppercut,	SkillAbilityType.Vampiricpercut},
	};

	private static Dictionary<AttackType, SkillAbilityType> VampireResistsAbilities = new Dictionary<AttackType, SkillAbilityType>
	{
		{ AttackType.Jab,		SkillAbilityType.VampiricResistJab},
		{ AttackType.Hook,		SkillAbilityType.VampiricResistHook},
		{ AttackType.Uppercut,	SkillAbilityType.VampiricpercutJabResist},
	};

	public static float CalcExecuteChance(SkillAbilityItemData ability)
	{
		// Only an ability of type SkillExecute gives a chance. Its value is read as a percentage,
		// so 30 becomes 0.3.
		if (ability == null || ability.AbilityType != SkillAbilityType.SkillExecute)
			return 0.0f;
		return ability.AbilityValue * 0.01f;
	}

	/// <summary>
	/// Returns 0 unless both a buff and an invoke ability are given. Otherwise it dispatches on the
	/// buff's MainAbilityType: for example, a ShockActive buff is scored by CalcShockChance against
	/// the target's resistances.
	/// </summary>
	public static float CalcInvokeChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility, BuffItemData buffData)
	{
		float chance = 0.0f;

		if (buffData != null && invokeAbility != null)
		{
			CalcInvokeChanceFunc logic = null;
			invokeChanceFuncTable.TryGetValue(buffData.MainAbilityType, out logic);
			if (logic != null)
				chance = logic(hitter, target, skill, invokeAbility);
			else
				chance = invokeAbility.AbilityValue;
		}
		return chance;
	}

	/// <summary>
	/// Rage, shock, block-break and stuck passive abilities for jab, hook and uppercut in that
	/// order. CalcRateSkillPassive indexes these four arrays by attack type minus one, so the
	/// attack type must map to 0–2.
	/// </summary>
	private static readonly SkillAbilityType[] _abilities_rage = new SkillAbilityType[]
	{
		SkillAbilityType.BuffAbilityByRageJab,
		SkillAbilityType.BuffAbilityByRageHook,
		SkillAbilityType.BuffAbilityByRageUppercut,
	};
	private static readonly SkillAbilityType[] _abilities_shock = new SkillAbilityType[]
	{
		SkillAbilityType.ShockPassiveJab,
		SkillAbilityType.ShockPassiveHook,
		SkillAbilityType.ShockPassiveUppercut,
	};
	private static readonly SkillAbilityType[] _abilities_guard = new SkillAbilityType[]
	{
		SkillAbilityType.BlockBreakPassiveJab,
		SkillAbilityType.BlockBreakPassiveHook,
		SkillAbilityType.BlockBreakPassiveUppercut,
	};
	private static readonly SkillAbilityType[] _abilities_weaving = new SkillAbilityType[]
	{
		SkillAbilityType.StuckPassiveJab,
		SkillAbilityType.StuckPassiveHook,
		SkillAbilityType.StuckPassiveUppercut,
	};
	/// <summary>
	/// Adds the hitter's weapon advantage to its rage bonus for the current punch type. The
	/// target's ignore-rage passive can only cancel the rage part, and the Max keeps that part from
	/// going negative. For example, rage 20 against ignore 25 adds 0, not -5.
	/// </summary>
	private static float GetIncreaseBaseDamageBySkill(Character hitter, Character target)
	{
		float weapon_adv = hitter.GetSkillExecuteAbility(SkillAbilityType.WeaponAdvantoge);
		float select_rage = 0.0f;
		int type = (int)hitter.curAttack.type - 1;
		var ability = new SkillAbilityType[]
		{
			SkillAbilityType.IncreaseBaseDamageByRageJab,
			SkillAbilityType.IncreaseBaseDamageByRageHook,
			SkillAbilityType.IncreaseBaseDamageByRageUppercut,
		};
		if (type >= 0 && type < ability.Length)
			select_rage = hitter.GetBuffAbilityValue(SkillAbilityType.BuffAbilityByRage, ability[type]);
		float opponent_igonre = 0.0f;
		// The target's ignore-rage passive counts only while it is neither groggy nor playing a
		// mega punch. In those states the full rage bonus goes through.
		if (select_rage > 0.0f && !target.isGroggy && !target.isPlayingMegaPunch)
		{
			var ability2 = new SkillAbilityType[]
			{
				SkillAbilityType.IgnoreRageDamageJab,
				SkillAbilityType.IgnoreRageDamageHook,
				SkillAbilityType.IgnoreRageDamageUppercut,
			};
			if (type >= 0 && type < ability2.Length)
				opponent_igonre = target.GetPassiveSkillExecuteAbility(ability2[type]);
		}
		return weapon_adv + Mathf.Max(select_rage - opponent_igonre, 0.0f);
	}

	/// <summary>
	/// Shock chance is the ability value minus the target's flat resistance and minus its
	/// percentage resistance of that value. It is rounded to two decimals and then reduced by the
	/// target's per-punch gear level. Example: ability 30, rate resist 10 gives 3, flat resist 5
	/// gives 22, and gear level 2 gives 20.
	/// </summary>
	private static float CalcShockChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
	{
		float shockChance = 0.0f;
		float resistChanceValue = 0.0f;
		float resistChanceRateValue = 0.0f;
		float resistChanceRate = 0.0f;
		float shockChanceValue = invokeAbility.AbilityValue;
		SkillAbilityType resistRateAbilityType = GetShockResistRateAbility(hitter.curAttack.type);
		if (resistRateAbilityType != SkillAbilityType.Empty)
		{
			resistChanceRateValue = target.GetPassiveSkillExecuteAbility(resistRateAbilityType);
			if (resistChanceRateValue > 0)
				resistChanceRate = shockChanceValue * resistChanceRateValue * 0.01f;
		}
		SkillAbilityType resistValueAbilityType = GetShockResistValueAbility(hitter.curAttack.type);
		if (resistValueAbilityType != SkillAbilityType.Empty)
			resistChanceValue = target.GetPassiveSkillExecuteAbility(resistValueAbilityType);

		// The inner Max keeps the rounded value at zero or more before the gear reduction is
		// applied. The Max further down clamps again after it.
		shockChance = (float)MathExt.RoundTo(Mathf.Max(0.0f, shockChanceValue - resistChanceValue - resistChanceRate), 2);

		switch (hitter.curAttack.type)
		{
			case AttackType.Jab:
				shockChance -= target.stats.GetSpecialExtraLevel(GearOptionType.StunResistJab);
				break;
			case AttackType.Hook:
				shockChance -= target.stats.GetSpecialExtraLevel(GearOptionType.StunResistHook);
				break;
			case AttackType.Uppercut:
				shockChance -= target.stats.GetSpecialExtraLevel(GearOptionType.StunResistUppercut);
				break;
		}
		shockChance = Mathf.Max(0.0f, shockChance);
		
		// The gear stun resistance is subtracted as a whole level, in the same units as the
		// ability value. The guard-break gear in CheckBlockBreak is scaled by 0.01 instead.
		return shockChance; // 쇼크 유발 기본확률 % - 유저 쇼크방어 게이지 - 쇼크방어 패시브
	}

	private static float CalcWeavingStuckChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
	{
		// Stuck can only trigger when the target's previous state was Evade and it is now in Hit,
		// that is, when the punch caught it coming out of a weave. Any other state combination
		// gives 0.
		bool cond = target.CheckPrevState(BoxerState.Evade) && target.CheckState(BoxerState.Hit);
		if (!cond)
			return 0.0f;

		float stuckChance = 0.0f;
		float abilityValue = invokeAbility.AbilityValue;

		stuckChance = abilityValue;

		switch (hitter.curAttack.type)
		{
			case AttackType.Jab:
				stuckChance -= target.stats.GetSpecialExtraLevel(GearOptionType.WeavingStuckResistJab);
				break;
			case AttackType.Hook:
				stuckChance -= target.stats.GetSpecialExtraLevel(GearOptionType.WeavingStuckResistHook);
				break;
			case AttackType.Uppercut:
				stuckChance -= target.stats.GetSpecialExtraLevel(GearOptionType.WeavingStuckResistUppercut);
				break;
		}
		stuckChance = Mathf.Max(0.0f, stuckChance);

		return stuckChance;
	}

	/// <summary>
	/// Ability value minus the target's per-punch resistance, floored at zero and rounded to two
	/// decimals. Unlike shock, no percentage resistance and no gear level apply here.
	/// </summary>
	private static float CalcAttackSpeedDownChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
	{
		float chance = 0.0f;

		float resistChanceValue = 0.0f;
		float abilityValue = invokeAbility.AbilityValue;
		SkillAbilityType resistValueAbilityType = GetAttackSpeedDownResistAbility(hitter.curAttack.type);
		if (resistValueAbilityType != SkillAbilityType.Empty)
			resistChanceValue = target.GetPassiveSkillExecuteAbility(resistValueAbilityType);
		chance = (float)MathExt.RoundTo(Mathf.Max(0.0f, abilityValue - resistChanceValue), 2);

		return chance;
	}

	/// <summary>
	/// Same shape as CalcAttackSpeedDownChance, but it reads the target's weaving-block resistance
	/// for the punch type.
	/// </summary>
	private static float CalcWeavingBlockChance(Character hitter, Character target, SkillItemData skill, SkillAbilityItemData invokeAbility)
	{
		float chance = 0.0f;

		float resistValue = 0.0f;
		float abilityValue = invokeAbility.AbilityValue;
		SkillAbilityType resistValueAbilityType = GetWeavingBlockResistAbility(hitter.curAttack.type);
		if (resistValueAbilityType != SkillAbilityType.Empty)
			resistValue = target.GetPassiveSkillExecuteAbility(resistValueAbilityType);
		chance = (float)MathExt.RoundTo(Mathf.Max(0.0f, abilityValue - resistValue), 2);

		return chance;
	}

	/// <summary>
	/// Each of these lookups returns the resist or bonus ability mapped to the punch type, and the
	/// calling calculator then reads that ability's value.
	/// </summary>
	private static SkillAbilityType GetShockResistValueAbility(AttackType attackType)
	{
		SkillAbilityType type = SkillAbilityType.Empty;
		ShockResistValues.TryGetValue(attackType, out type);
		return type;
	}

	private static SkillAbilityType GetShockResistRateAbility(AttackType attackType)
	{
		SkillAbilityType type = SkillAbilityType.Empty;
		ShockResistRates.TryGetValue(attackType, out type);
		return type;
	}

	private static SkillAbilityType GetAttackSpeedDownResistAbility(AttackType attackType)
	{
		SkillAbilityType type = SkillAbilityType.Empty;
		AttackSpeedDownResists.TryGetValue(attackType, out type);
		return type;
	}

	private static SkillAbilityType GetWeavingBlockResistAbility(AttackType attackType)
	{
		SkillAbilityType type = SkillAbilityType.Empty;
		WeavingBlockResists.TryGetValue(attackType, out type);
		return type;
	}

	private static SkillAbilityType GetVampireResistAbility(AttackType attackType)
	{
		SkillAbilityType type = SkillAbilityType.Empty;
		VampireResistsAbilities.TryGetValue(attackType, out type);
		return type;
	}

	/// <summary>
	/// Returns the DP the hitter drains from this hit. The result is damage × max(0, hitter's
	/// life-drain passive − target's resistance) %. Example: 200 damage, power 15 and resist 5 give
	/// 10%, which is 20.
	/// </summary>
	public static float CalcVampireDP(Character hitter, Character target, float damageDP)
	{
		// Zero damage, a hitter under recovery block, or no life-drain passive for this punch type
		// each short-circuit to 0 before any resistance is read.
		if (damageDP <= 0.0f)
			return 0.0f;

		if (hitter.IsRecoveryBlock())
			return 0.0f;

		float vampirePower = 0.0f;
		SkillAbilityType vampireType = SkillAbilityType.Empty;

		VampireAbilities.TryGetValue(hitter.curAttack.type, out vampireType);
		if (vampireType != SkillAbilityType.Empty)
			vampirePower = hitter.GetPassiveSkillExecuteAbility(vampireType);

		if (vampirePower == 0.0f)
			return 0.0f;

		float resistPower = 0.0f;
		SkillAbilityType resistType = GetVampireResistAbility(hitter.curAttack.type);
		if (resistType != SkillAbilityType.Empty)
			resistPower = target.GetPassiveSkillExecuteAbility(resistType);

		float realVampirePower = Mathf.Max(0.0f, vampirePower - resistPower);
		float reductionDP = damageDP * realVampirePower * 0.01f;

		return reductionDP;
	}
	#endregion

	#region Attack Result (공격 결과 계산)

	// 스태미너 버닝 발동 여부
	public static bool CheckStaminaBurning(Character hitter, Character target)
	{
		// A groggy target never triggers stamina burning. Otherwise the hitter's stamina at the
		// moment of attack must reach the Constants threshold.
		if (target.isGroggy)
			return false;

		return hitter.staminaGauge_thenAttack >= MonoSingleton<Constants>.instance.staminaBurningActiveValue;
	}

	public static bool CheckBlock(Character hitter, Character target)
	{
		return target.CheckState(BoxerState.Block);
	}
	
	/// <summary>
	/// Needs the target to be blocking and the hitter to have a current attack. While a tutorial is
	/// running, the BlockBreak tutorial option must also be active.
	/// </summary>
	public static bool CheckBlockBreak(Character hitter, Character target)
	{
		if (!CheckBlock(hitter, target) || hitter.curAttack == null)
			return false;
		
		if (TutorialManager.Use && !MonoSingleton<TutorialManager>.instance.IsTutorialOptionActive(TutorialOptionType.BlockBreak))
			return false;
			
		// A forced Active or Deactive block-break state on the hitter overrides the random roll.
		// Only other states reach the chance calculation.
		if (hitter.blockBreakState == ForceState.Active)
			return true;
		if (hitter.blockBreakState == ForceState.Deactive)
			return false;
		
		// The chance is a 0–1 value, so each gear resist level is scaled by 0.01. A level of 10
		// removes 0.1 before the result is floored at zero and rolled with Random01.
		float blockBreakRateBySkill = CalcBlockBreakChance(hitter, target);
		
		switch (hitter.curAttack.type)
		{
			case AttackType.Jab:
				blockBreakRateBySkill -= target.stats.GetSpecialExtraLevel(GearOptionType.GuardBreakResistJab) * 0.01f;
				break;
			case AttackType.Hook:
				blockBreakRateBySkill -= target.stats.GetSpecialExtraLevel(GearOptionType.GuardBreakResistHook) * 0.01f;
				break;
			case AttackType.Uppercut:
				blockBreakRateBySkill -= target.stats.GetSpecialExtraLevel(GearOptionType.GuardBreakResistUppercut) * 0.01f;
				break;
		}
		blockBreakRateBySkill = Mathf.Max(0.0f, blockBreakRateBySkill);
		
		return RandomExtensions.Random01(blockBreakRateBySkill);
	}
	
	/// <summary>
	/// A block becomes a perfect block only while the hitter is in its Attack state and the target
	/// has any resist level above 0 for the incoming punch type.
	/// </summary>
	public static bool CheckPerfectBlock(Character hitter, Character target)
	{
		if (!hitter.CheckState(BoxerState.Attack))
			return false;
		
		if (hitter.curAttack == null)
			return false;
		
		int resist = target.stats.GetResistLevel(hitter.curAttack.type);
		return (resist > 0);
	}

	private static SkillAbilityType GetBlockBreakResistType(AttackType attackType)
	{
		switch (attackType)
		{
			case AttackType.Jab:		return SkillAbilityType.BlockBreakResistJab;
			case AttackType.Hook:		return SkillAbilityType.BlockBreakResistHook;
			case AttackType.Uppercut:	return SkillAbilityType.BlockBreakResistUppercut;
		}
		return SkillAbilityType.Empty;
	}
	
	/// <summary>
	/// The base rate is K × (c+1) / (c+1)^h, where c is the hitter's critical level. The target's
	/// resist passive then scales it down by up to 100%, and the hitter's increase passive adds a
	/// flat amount on top. Example: K 0.2, c 3 and h 1.5 give 0.1. Resist 10 with g 0.02 leaves
	/// 80%, which is 0.08, and an increase of 5 adds 0.05, for 0.13.
	/// </summary>
	private static float CalcBlockBreakChance(Character hitter, Character target)
	{
		if (hitter.curAttack == null)
			return 0.0f;

		float K = Constants.GetBlockBreakRate(hitter.curAttack.type);
		float critical = hitter.stats.GetCriticalLevel(hitter.curAttack.type);
		
		float h = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GUARD_BREAK_COEFFICIENT];
		float blockBreakrate = Mathf.Max(0.0f, K * (critical + 1.0f) / Mathf.Pow(critical + 1.0f, h));
		
		float increaseValue = 0.0f;
		float increasePassiveRate = 0.0f;
		
		int type = (int)hitter.curAttack.type - 1;
		var abilities = new SkillAbilityType[]
		{
			SkillAbilityType.BlockBreakIncreaseJab,
			SkillAbilityType.BlockBreakIncreaseHook,
			SkillAbilityType.BlockBreakIncreaseUppercut,
		};
		if (type >= 0 && type < abilities.Length)
		{
			increasePassiveRate = hitter.GetPassiveSkillExecuteAbility(abilities[type]);
			if (increasePassiveRate > 0)
				increaseValue = increasePassiveRate * 0.01f;
		}
		
		float rate = 1.0f;
		SkillAbilityType type2 = GetBlockBreakResistType(hitter.curAttack.type);
		float resistBlockBreakPassiveRate = target.GetPassiveSkillExecuteAbility(type2);
		if (resistBlockBreakPassiveRate > 0.0f)
		{
			float g = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GUARD_BREAK_RESIST_COEFFICIENT];
			// The Min caps the reduction at 100%, so a very large resist gives a rate of 0 and
			// never a negative one.
			rate = 1.0f - Mathf.Min(resistBlockBreakPassiveRate * g, 1.0f);
		}
		
		// Clamp01 keeps the final chance inside 0–1 even when the increase passive pushes it past
		// 1.
		float result = Mathf.Clamp01( (blockBreakrate * rate) + increaseValue );
		return result;
	}

	/// <summary>
	/// An evade only counts when the target is in its Evade state and the attack comes from the
	/// side other than the one it is weaving to.
	/// </summary>
	public static bool CheckEvade(Character hitter, Character target)
	{
		if (!target.CheckState(BoxerState.Evade))
			return false;

		if (hitter.curAttack == null)
			return false;

		return CheckEvadeSide(hitter.curAttack.side, target.curSide);
	}
	
	public static bool CheckEvadeSide(SideType attack, SideType evade)
	{
		return attack != evade;
	}
	
	/// <summary>
	/// A clinch is blocked only when the target has a positive ClinchBlock passive, which is rolled
	/// as a percentage.
	/// </summary>
	public static bool CheckClinchBlock(Character target)
	{
		float chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.ClinchBlock);
		if (chance > 0.0f)
			return RandomExtensions.RandomPercent(chance);
		return false;
	}
	
	/// <summary>
	/// Clinch outcomes never deal damage. An evading target turns the clinch into a Miss, and
	/// otherwise it lands as Clinch.
	/// </summary>
	public static AttackResult CalcClinchResult(Character hitter, Character target)
	{
		AttackResultType result = AttackResultType.Invalid;
		
		if (target.CheckState(BoxerState.Evade))
			result = AttackResultType.Miss;
		else
			result = AttackResultType.Clinch;
		
		return new AttackResult(hitter, target, result, 0.0f, 0.0f, false, false, false, SkillAbilityType.Empty);
	}

	/// <summary>
	/// The order of the checks sets the priority: evade beats everything, a mega punch beats any
	/// clinch or block, and Damaged is tried only when the target neither clinched nor blocked.
	/// </summary>
	public static AttackResult CalcAttackResult(Character hitter, Character target)
	{
		AttackResultType result = AttackResultType.Invalid;
		bool critical = false, counter = false;

		if (CheckEvade(hitter, target))
			result = AttackResultType.Miss;
		else if (CheckMegaPunch(hitter, target))
			result = AttackResultType.MegaPunch;
		else if (CheckClinchTry(hitter, target))
			result = AttackResultType.Clinch;
		else if (CheckBlock(hitter, target))
		{
			// Within a block, a block break wins over a perfect block, and a plain Block is the
			// fallback.
			if (CheckBlockBreak(hitter, target))
				result = AttackResultType.BlockBreak;
			else if (CheckPerfectBlock(hitter, target))
				result = AttackResultType.PerfectBlock;
			else
				result = AttackResultType.Block;
		}
		else if (CheckDamaged(hitter, target))
			result = AttackResultType.Damaged;
		else
			result = AttackResultType.Hit;

		// super result check
		if (result == AttackResultType.MegaPunch)
		{
			// Mega punches skip the counter, critical and super-armor checks. Their only upgrade
			// is the target's MegaArmor roll.
			if (CheckMegaArmor(hitter, target))
				result = AttackResultType.MegaArmor;
		}
		else
		{
			// Counter and critical are worked out on the base outcome. CheckAttackCritical returns
			// false for anything other than Hit or Damaged.
			counter = CheckCounter(hitter, target);
			critical = CheckAttackCritical(hitter, target, result);
			
			// A non-groggy target with the abnormal-block-damaged buff turns a Hit into Damaged
			// and loses the counter flag. The critical flag worked out before this is kept.
			if (result == AttackResultType.Hit && target.CheckBuffActivated(SkillAbilityType.AdnormalBlockDamagedBuff) && !target.isGroggy)
			{
				result = AttackResultType.Damaged;
				counter = false;
			}
			
			// Super armor overrides every outcome except Miss. It also cancels the critical.
			// Damage.CalcDamage then deals nothing for it, because SuperArmor is not one of the
			// damage-handling results.
			if (result != AttackResultType.Miss && CheckSuperArmor(hitter, target, target.isGroggy))
			{
				result = AttackResultType.SuperArmor;
				critical = false;
			}
		}

		// 데미지 계산
		var dmg = GameLogicFunc.Damage.CalcDamage(hitter, target, result, critical);
		// KO is set when the DP damage would take the target's current DP to zero or below.
		bool ko = target.curDP <= dmg.dp;

		return new AttackResult(hitter, target, result, dmg.hp, dmg.dp, critical, counter, ko, dmg.ability);
	}

	/// <summary>
	/// A super-armored target always takes Damaged. Otherwise the punch must be a counter, must not
	/// be one that would make the target groggy, and must be a jab.
	/// </summary>
	private static bool CheckDamaged(Character hitter, Character target)
	{
		if (target.isSuperArmor)
			return true;
		
		if (!CheckCounter(hitter, target))
			return false;
		
		AttackType type = AttackType.Invalid;
		if (hitter.curAttack != null)
			type = hitter.curAttack.type;
		
		if (target.ShouldGroggyOnDamage(type))
			return false;

		return type == AttackType.Jab;
	}
	
	/// <summary>
	/// A groggy target never gets mega armor. Otherwise its MegaArmor passive is rolled as a
	/// percentage.
	/// </summary>
	private static bool CheckMegaArmor(Character hitter, Character target)
	{
		if (target.isGroggy)
			return false;
		
		float chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.MegaArmor);
		return RandomExtensions.RandomPercent(chance);
	}

	/// <summary>
	/// A target already in super armor always keeps it. A groggy target, or a hitter with no
	/// current attack, never gets it. Otherwise the passive for the punch type is rolled.
	/// </summary>
	private static bool CheckSuperArmor(Character hitter, Character target, bool isGroggy)
	{
		if (target.isSuperArmor)
			return true;

		if (isGroggy || hitter.curAttack == null)
			return false;

		bool result = false;
		float chance = 0;
		switch(hitter.curAttack.type)
		{
			case AttackType.Jab:		chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SuperArmorJab); break;
			case AttackType.Hook:		chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SuperArmorHook); break;
			case AttackType.Uppercut:	chance = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SuperArmorUppercut); break;
		}
		if (chance > 0.0f)
			result = RandomExtensions.RandomPercent(chance);

		return result;
	}

	private static bool CheckClinchTry(Character hitter, Character target)
	{
		// The target must be in ClinchTry while its attack is still at Begin. Once that attack has
		// moved past Begin, the clinch no longer intercepts the punch.
		return target.CheckState(BoxerState.ClinchTry) && target.attackState == AttackState.Begin;
	}
	
	private static bool CheckMegaPunch(Character hitter, Character target)
	{
		return hitter.isAttackingMegaPunch;
	}
	#endregion

	#region Other Functions

	/// <summary>
	/// Returns the table's hit-delay reduction for a groggy target, by punch type. An invalid or
	/// unmapped type gives 0.
	/// </summary>
	public static float CalcGroggyHitDelayRatio(AttackType attackType)
	{
		float ratio = 0.0f;
		if (attackType == AttackType.Invalid)
			return ratio;

		switch (attackType)
		{
			case AttackType.Jab:
				ratio = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_JAB_HITDELAY_REDUCE);
				break;
			case AttackType.Hook:
				ratio = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_HOOK_HITDELAY_REDUCE);
				break;
			case AttackType.Uppercut:
				ratio = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_UPPERCUT_HITDELAY_REDUCE);
				break;
		}
		return ratio;
	}

	public static float CalcGroggyRecovery()
	{
		return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_RECOVERY_TIME);
	}

	public static float CalcClinchReducedTime()
	{
		// Falls back to 0.2 when no Constants instance exists, so the call still works before that
		// singleton is set up.
		if (MonoSingleton<Constants>.instance != null)
		{
			return MonoSingleton<Constants>.instance.ClinchReducedTime;
		}

		return 0.2f;
	}

	#endregion

}
