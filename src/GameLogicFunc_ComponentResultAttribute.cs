/*
 * Works out critical hits, mega-punch damage, rage gauge gain and match statistics after an attack
 * has been resolved. CheckCounter is shared by the critical check here and by the damage and
 * result code elsewhere in the class. CalcProcAttackHitResult must run once per landed hit,
 * because it adds to the hitter's and target's gameResultAttribute counters that the result-screen
 * scores later read.
 */
using System;
using Evdebex;
using Marlboro.Common;
using Marlboro.Constants;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.Xml;
using UnityEngine;

public static partial class GameLogicFunc
{
	/// <summary>
	/// A counter is any hit landing while the target is attacking or its block has just been
	/// broken.
	/// </summary>
	public static bool CheckCounter(Character hitter, Character target)
	{
		return target.CheckState(BoxerState.Attack) || target.CheckState(BoxerState.BlockBroken);
	}

	#region Critical Attack

	/// <summary>
	/// One global critical chance from the constant table, the same for every hitter and target.
	/// </summary>
	private static float CalcCriticalChance(Character hitter, Character target)
	{
		return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WHOLE_CRITICAL_PROBABILITY]; // 일괄 크리티컬 발생 확률
	}

	/// <summary>
	/// Only Hit and Damaged can be critical. Rage and counter hits are always critical, and other
	/// hits roll against a 0–100 rate.
	/// </summary>
	public static bool CheckAttackCritical(Character hitter, Character target, AttackResultType type)
	{
		switch (type)
		{
			case AttackResultType.Hit:
			case AttackResultType.Damaged:
				break;
			default:
				return false;
		}

		if (hitter.isRage) // 필살기 러쉬 중일 때
			return true;
		
		if (CheckCounter(hitter, target)) // 역습 가능 상태일 때
			return true;
		
		// The table chance is a fraction: 0.15 becomes 15. Skill bonuses are then added, for
		// example 10 makes 25. Random.Range(0, 100) on integers returns 0–99, so a rate of 100
		// always succeeds and 0 never does.
		int iCritialRate = Mathf.Clamp(Mathf.FloorToInt(CalcCriticalChance(hitter, target) * 100.0f), 0, 100);
		
		//치명타율
		iCritialRate = CalcSkillCriticalRateUp(hitter, target, iCritialRate);
		
		return (UnityEngine.Random.Range(0, 100) < iCritialRate);
	}

	#endregion
	
	/// <summary>
	/// The opponent-weaving bonus counts only while the target is evading. The CriticalRate skill
	/// is always added. A total of zero or less leaves the rate unchanged, and positive totals are
	/// rounded and capped at 100.
	/// </summary>
	public static int CalcSkillCriticalRateUp(Character hitter, Character target, int orignalChance)
	{
		float sum = 0;
		if (target.CheckState(BoxerState.Evade))
			sum = hitter.ADUpOpponentWeavingValue;
		sum += hitter.GetSkillExecuteAbility(SkillAbilityType.CriticalRate);
		if (sum > 0)
		{
			int val = Mathf.Min((int)MathExt.Round(orignalChance + sum), 100);
			return val;
		}
		return orignalChance;
	}

	/// <summary>
	/// Returns zero for both outputs when any argument is missing, or when the hitter's executing
	/// skill is not a mega punch with an ApplyBaseAbiltiy ability.
	/// </summary>
	public static void CalcAttackDamageMegaPunch(Character hitter, Character target, float damageRate, MegaPunchAttribute megapunch, out float hp, out float dp)
	{
		hp = dp = 0.0f;

		if (hitter == null || target == null || megapunch == null)
			return;

		float attackDamage = 0.0f;
		SkillItemData skillData = hitter.skillExecuteItemData;
		if (skillData != null && skillData.Skill_Type == SkillType.MEGA_PUNCH)
		{
			// Takes the first non-empty ability list, in order 01, 02, 03, and indexes it by the
			// matching ability level on the executing skill item.
			SkillAbilityItemData ab = null;
			if (hitter.skillExecuteItemData.Ability_01 != null && hitter.skillExecuteItemData.Ability_01.Count > 0)
				ab = hitter.skillExecuteItemData.Ability_01[hitter.skillExecuteItem.AbilityLevel_1];
			else if (hitter.skillExecuteItemData.Ability_02 != null && hitter.skillExecuteItemData.Ability_02.Count > 0)
				ab = hitter.skillExecuteItemData.Ability_02[hitter.skillExecuteItem.AbilityLevel_2];
			else if (hitter.skillExecuteItemData.Ability_03 != null && hitter.skillExecuteItemData.Ability_03.Count > 0)
				ab = hitter.skillExecuteItemData.Ability_03[hitter.skillExecuteItem.AbilityLevel_3];

			if (ab != null && ab.AbilityType == SkillAbilityType.ApplyBaseAbiltiy)
				attackDamage = ab.AbilityValue * damageRate;
		}

		if (attackDamage == 0.0f)
			return;

		// The hitter's passive raises damage by a percentage. The target's gear level times
		// HEALTH_MEGA_PUNCH_DEF then cuts it by up to 100%. Example: 1000 with +20% is 1200, and
		// level 5 × 0.02 = 10% leaves 1080.
		float addValue = hitter.GetPassiveSkillExecuteAbility(SkillAbilityType.IncreaseMegaDmgRate);
		if (addValue > 0)
		{
			float addDamage = attackDamage * addValue * 0.01f;
			attackDamage += addDamage;
		}
			
		int reduceRate = target.stats.GetSpecialExtraLevel(GearOptionType.ReduceMegaDmgRate);
		if (reduceRate > 0)
		{
			double extraMegaPunchDefResist = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HEALTH_MEGA_PUNCH_DEF);
			float reduceValue = attackDamage * Mathf.Min(reduceRate * (float)extraMegaPunchDefResist, 1.0f);
			attackDamage -= reduceValue;
		}

		if (MonoSingleton<GameManager>.instance.isReplayMatch && MonoSingleton<ReplayManager>.instance.IsLastEventDown(hitter))
		{
			//리플레이에서 마지막 이벤트가 다운이면 맞는 사람의 현재 체력만큼만 데미지를 준다.
			attackDamage = target.curDP;	
		}
		
			
		float vipMegaPunchDamage = hitter.CalcVIPAbilityValue(VIPOptionSystem.abilityType.megaPunch);
		attackDamage *= vipMegaPunchDamage;
		
		// DP takes the full damage, and HP takes a fraction of it set by the mega punch's
		// damageHpRate.
		dp = attackDamage;
		hp = attackDamage * megapunch.damageHpRate;
	}
	
	/// <summary>
	/// Works out the rage gained by `target`, which may be the attacker or the one who was hit. A
	/// miss gives the attacker a flat 0.02 and the evader nothing. Otherwise gain is DP damage over
	/// the hit boxer's max HP, times 0.3 for the attacker or 1.5 for the one hit. Example: 100 DP
	/// on 1000 max HP gives 0.03 or 0.15.
	/// </summary>
	public static float CalcRageGauge(AttackResult result, Character target)
	{
		const float attackerPerfectEvade = 0.02f;
		const float attackerDamageRate = 0.3f;
		const float defenserDamageRate = 1.5f;
		
		float rageGauge = 0.0f;
		bool isAttacker = (result.hitter == target);
		
		if (result.type == AttackResultType.Miss)
		{
			rageGauge = (isAttacker ? attackerPerfectEvade : 0.0f);
		}
		else
		{
			if (isAttacker)
			{
				rageGauge = result.damageDP * result.target.inverseMaxHP * attackerDamageRate;
			}
			else
			{
				rageGauge = result.damageDP * result.target.inverseMaxHP * defenserDamageRate;
			}
			
			// Intimidating gear adds its level as a percentage of the gain: level 10 adds 10%.
			float rageBoost = rageGauge * 0.01f * target.stats.GetSpecialExtraLevel(GearOptionType.Intimidating);
			float resultRageGauge = rageGauge + rageBoost;
			
			// When the boxer who was hit is groggy, the attacker's gain and the hit boxer's gain
			// are each scaled by a different table constant.
			if (isAttacker && result.target.isGroggy)
				resultRageGauge *= (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_AD_RATE_BY_ADD_DAMAGE);
			else if (result.target == target && result.target.isGroggy)
				resultRageGauge *= (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GROGGY_AD_RATE_BY_BASE_DAMAGE);
			
			rageGauge = resultRageGauge;
		}
		
		return Mathf.Clamp01(rageGauge);
	}
	
	/// <summary>
	/// Adds one successful hit and one combo step for the hitter, and resets the target's combo to
	/// 0. Damage counts as combo damage only from the second consecutive hit.
	/// </summary>
	public static void CalcProcAttackHitResult(ref AttackResult result)
	{
		result.hitter.gameResultAttribute.successfulAttacksCount++;

		// combo
		result.hitter.gameResultAttribute.curComboCount++;
		if (result.hitter.gameResultAttribute.maxComboCount < result.hitter.gameResultAttribute.curComboCount)
			result.hitter.gameResultAttribute.maxComboCount = result.hitter.gameResultAttribute.curComboCount;
		if (result.hitter.gameResultAttribute.curComboCount >= 2)
			result.hitter.gameResultAttribute.comboAttackDamage += result.damageHP;
		result.target.gameResultAttribute.curComboCount = 0;

		// critical chance & total damage
		if (result.isCritical)
			result.hitter.gameResultAttribute.successfulCriticalCount++;
		else
			result.hitter.gameResultAttribute.failureCriticalCount++;

		// counter damage
		if (result.isCounter)
			result.hitter.gameResultAttribute.counterAttackDamage += result.damageHP;

		// total damage
		result.hitter.gameResultAttribute.totalAttackDamage += result.damageHP;

		// evade fail
		bool isEvadeSuccess = (result.target.lastCommand == CommandID.Evade_L ||
								result.target.lastCommand == CommandID.Evade_R ||
								(result.target.lastCommand == CommandID.Idle && result.target.canEvade && !result.target.isGroggy));
		// Counted when the target's last command was an evade, or when it was idle, able to evade
		// and not groggy. The count goes to the target's evadeFail for the incoming punch type.
		if (isEvadeSuccess)
		{
			switch (result.hitter.curAttack.type)
			{
				case AttackType.Jab:		result.target.gameResultAttribute.evadeFail.jab++; break;
				case AttackType.Hook:		result.target.gameResultAttribute.evadeFail.hook++; break;
				case AttackType.Uppercut:	result.target.gameResultAttribute.evadeFail.uppercut++; break;
			}
		}
	}
}
