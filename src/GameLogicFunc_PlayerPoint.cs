/*
 * Supplies the timing and stat formulas a boxer uses during a fight, and the scoring used on the
 * result screen. Attack speed, hit-begin, hit-delay and attack-duration times all divide the
 * attack's animation timings by one speed value. That speed comes from
 * CalcAttackSpeed(AttackAttribute), which falls back to 1 so the divisions never use zero. Down
 * and groggy recovery helpers convert touches and elapsed time into recovery points. The
 * result-screen functions read GameManager's player, enemy and their gameResultAttribute counters,
 * scale them by handlers on the Constants singleton, and cap each one. The three GetTotal
 * functions add those parts into offense, defense and entertainer scores.
 */
using Evdebex;
using Marlboro.Common;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Evdebex.Skill;
using Marlboro.Stat;
using Marlboro.Xml;
using UnityEngine;

public static partial class GameLogicFunc
{
	// 캐릭터의 콤보가 한 콤보인지 체크
	public static int GetComboDamageCount(AttackType attackType)
	{
		// Returns how many consecutive punches a combo needs before CheckComboByCount grants the
		// count bonus. Any other attack type gives 0.
		switch (attackType)
		{
			case AttackType.Jab:		return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.JAB_COMBO_LEVEL];
			case AttackType.Hook:		return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HOOK_COMBO_LEVEL];
			case AttackType.Uppercut:	return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ATTERCUT_COMBO_LEVEL];
		}
		return 0;
	}
	
	#region Skill
	public static float CalcSkillAppear(Character hitter, int skill_ID)
	{
		if (hitter == null)
			return 0.0f;
		
		// Uses the skill ID as the option index and clamps the value to 0–100.
		float chance = hitter.stats.GetOptionValue(GearOptionType.MyAddOption, skill_ID);
		return Mathf.Clamp(chance, 0.0f, 100.0f);
	}
	#endregion

	public static int CalcAddHealth(Character target, int hpRecovery)
	{
		// A positive value is a percentage of max HP, truncated: 20 on 1500 max HP gives 300. Zero
		// or negative values pass through unchanged.
		if (hpRecovery > 0) // 퍼센트
			hpRecovery = (int)(target.maxHP * (hpRecovery / 100f));
		return hpRecovery;
	}

	public static int CalcHealth(int curLevel, int maxLevel)
	{
		float health_increase_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.HEALTH_INCREASE_RATE];
		float original_health = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ORIGNAL_HEALTH];
		// Health grows linearly with level: base 1000, rate 0.05 and level 4 give 1200.
		return Mathf.FloorToInt(original_health * (1.0f + curLevel * health_increase_rate));
	}
	
	public static float CalcAttackSpeedLevel(int level)
	{
		float speed_increase_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SPEED_INCREASE_RATE];
		return level * speed_increase_rate;
	}

	/// <summary>
	/// The per-punch speed level is turned into a coefficient and adjusted for stamina. The result
	/// is clamped between the table's minimum and maximum speeds, both scaled by the attack's
	/// animation scale, and then multiplied by the body-type factor.
	/// </summary>
	public static float CalcAttackSpeed(AttackAttribute attack, BoxerStats stats, float staminaGauge, float speedDown, float speedBodyType)
	{
		int speedLevel = stats.GetSpeedLevel(attack.type);
		float speedLevelCoef = CalcAttackSpeedLevel(speedLevel);
		float stamina_result = CalcStaminaPanelty(attack, staminaGauge, speedLevelCoef, speedDown, speedBodyType);

		float unique_base_min_speed = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UNIQUE_MIN_ATTACK_SPEED] * attack.animSpeedScale;
		float unique_base_max_speed = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.UNIQUE_MAX_ATTACK_SPEED] * attack.animSpeedScale;
		float speed_anim = Mathf.Clamp(stamina_result, unique_base_min_speed, unique_base_max_speed) * speedBodyType;
		
		return speed_anim;
	}

    #region Attackee Damage Speed
    public static float CalcAttackeSpeedDown(float evadeSpeed, Character player)
    {
        float skillAttackeSpeedDownRate = 0f;
        skillAttackeSpeedDownRate = player.GetBuffAbilityValue(SkillAbilityType.AttackSpeedDownActive, SkillAbilityType.AttackSpeedDown);
            
        float skillAttackSpeedUp = 0f;
		var OpPlayer = GameManager.GetOpponent(player);
        skillAttackSpeedUp = OpPlayer.GetOptionValue(GearOptionType.SpeedDownIncrease);
        
        // Returns the given percentage as a fraction: 25 becomes 0.25.
        float resultAttackeSpeedDown = evadeSpeed * 0.01f;

        return resultAttackeSpeedDown;
    }    
    #endregion
    
	public static float CalcAttackSpeed(AttackAttribute attack)
	{
		// Falls back to 1 for a missing attack or a non-positive scale, so the callers that divide
		// by this value never divide by zero.
		return attack != null && attack.animSpeedScale > 0.0f ?  attack.animSpeedScale : 1.0f;
	}

	public static float CalcHitBeginTime(AttackAttribute attack, float attackSpeed)
	{
		float realHitBeginTime = attack.hitBeginTime;
		// The wind-up before a hit shrinks as speed rises: 0.3 s at speed 1.5 becomes 0.2 s.
		return Mathf.Max(0.0f, realHitBeginTime / attackSpeed);
	}

	public static float CalcHitEndTime(AttackAttribute attack, BoxerStats stats, float hitBegin, bool penalty, float? kHitCancelHandler = null)
	{
		float hitDelay = CalcHitDelayTime(attack, stats, penalty, kHitCancelHandler);
		return hitBegin + hitDelay;
	}

	public static float CalcHitDelayTime(AttackAttribute attack, BoxerStats stats, bool penalty, float? kHitCancelHandler)
	{
		// The optional hit-cancel multiplier is applied after the base delay. Null leaves the
		// delay unchanged.
		var hitDelay = CalcHitDelayTime(attack, stats, penalty);
		if (kHitCancelHandler != null)
		{
			hitDelay *= kHitCancelHandler.Value;
		}

		return hitDelay;
	}

	/// <summary>
	/// Example: combination level 4 × 0.05 gives 1.2, and with no penalty the coefficient is
	/// min(max, 1/1.2) ≈ 0.833. A 0.6 s delay at speed 1.2 is 0.5 s, so the result is ≈ 0.417 s.
	/// </summary>
	static float CalcHitDelayTime(AttackAttribute attack, BoxerStats stats, bool penalty)
	{
		float attackSpeed = CalcAttackSpeed(attack);

		float combinationLevelCoef = Constants.AttackSpeed.CombinationLevelHandler;
		float combinationMin = Constants.AttackSpeed.CombinationMin;
		float combinationMax = Constants.AttackSpeed.CombinationMax;
		float hitDelayMax = Constants.AttackSpeed.HitDelayMax;

		int combinationEvalLevel = stats.GetCombinationLevel(attack.type);
		float combinationSpeedCoef = Mathf.Clamp(1.0f + combinationEvalLevel * combinationLevelCoef, combinationMin, combinationMax);
		float penaltyCoef = penalty ? Constants.AttackSpeed.HitDelayPenalty : 1.0f;

		// The Min caps how much the penalty can stretch the delay, whatever the combination level.
		float hitDelayCoef = Mathf.Min(hitDelayMax, penaltyCoef / combinationSpeedCoef);
		
		float reduceHitDelayUnityHandler = attack.hitDelayDuration / attackSpeed;
		float ret = reduceHitDelayUnityHandler * hitDelayCoef;

		return ret;
	}

	/// <summary>
	/// Only the part of the animation after the hit begins is divided by the speed here. The
	/// hit-begin time passed in is expected to be scaled already, for example by CalcHitBeginTime.
	/// </summary>
	public static float CalcAttackDuration(AttackAttribute attack, float hitBeginTime)
	{
		float attackSpeed = CalcAttackSpeed(attack);
		float durationSansHitBeginTime = attack.duration - attack.hitBeginTime;

		return hitBeginTime + (durationSansHitBeginTime / attackSpeed);
	}

	public static float CalcRecoveryValue(BoxerStats stats)
	{
		float recovery_time_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SPIRIT_RECOVERY_RATE_TIME];
		float origianl_recovery_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ORIGNAL_SPIRIT_RECOVERY_RATE_TIME];
		int recovery_level = stats.GetStatLevel(StatType.DP_RECOVERY);

		return origianl_recovery_rate + origianl_recovery_rate * recovery_level * recovery_time_rate;
	}

	//스태미나 패널티 계산
	public static float CalcStaminaPanelty(AttackAttribute attack, float staminaGauge, float speedLevel, float speedDown, float Bodytype_AttackSpeed)
	{
		//필요한 데이터 가져오기
		float adjustement = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_ADJUSTEMENT_VALUE];
		// The stamina product is (stamina + coefficient) × adjustment, clamped between 0 and the
		// table maximum. A positive product adds (level + speedDown) × product on top of the
		// animation scale: scale 1, level 0.2 and product 0.5 give 1.1.
		float platePenaltyMax = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_MAX_PLATE_PENALTY_RATE];
		float rateMax = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_MAX_RATE];
		float productCoef = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_MULTIPLY_VALUE];

		//계산
		float productOrigin = Mathf.Max((staminaGauge + productCoef) * adjustement, 0.0f);
		float product = Mathf.Min(productOrigin, rateMax);

		float levelSpeed = speedLevel;
		float animSpeedRatio = 0.0f;

		// When stamina drives the product to zero, the level term disappears and the plate penalty
		// takes its share off the base scale instead.
		if (product == 0.0f)
		{
			animSpeedRatio = (attack.animSpeedScale + attack.animSpeedScale * ((levelSpeed + speedDown) * product)) * (1.0f - platePenaltyMax);
		}
		else
		{
			animSpeedRatio = attack.animSpeedScale + attack.animSpeedScale * ((levelSpeed + speedDown) * product);
		}
		
		return animSpeedRatio;
	}

	//위빙 스피드
	public static float CalcWeavingSpeed(float stamina, float weavingSpeed, float shockSkill)
	{
		// (스텟 값 - 내성스킬 퍼센트 값 %)

		float evade_speed = CalcWeavingSpeed(stamina);
		// The shock skill lowers weaving speed by its percentage, but never below 10%: 30 gives
		// 0.7, and 95 is raised to 0.1.
		float weaving_speed = 1.0f - shockSkill * 0.01f;
		float realWeavingSpeed = Mathf.Max(0.1f, weaving_speed);
		float value = weavingSpeed * realWeavingSpeed * evade_speed;

		return value;
	}

	private static float CalcWeavingSpeed(float stamina)
	{
		float stamina_penalty = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_RESISTANCE_VALUE];
		float max_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_RESISTANCE_MAX_RATE];
		float increase_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_RESISTANCE_INCREASE_RATE];
		float multiply_rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.STAMINA_RESISTANCE_MULTIPLY];
		// A stamina factor from the table constants, never negative before the increase rate is
		// added and never above the maximum rate.
		float value_tmp = Mathf.Max((stamina + stamina_penalty) * multiply_rate, 0.0f);
		float value = Mathf.Min(value_tmp + increase_rate, max_rate);

		return value;
	}

	//가드 회복량
	public static float CalcGuardRecoveryDP(Character target)
	{
		// The passive acts as a multiplier with a floor of 1, so it can raise guard recovery but
		// never lower it.
		float classRecoveryValue = CalcRecoveryValue(target.stats);
		float recoveryRateByPassive = Mathf.Max(target.GetPassiveSkillExecuteAbility(SkillAbilityType.RestoreBockValue), 1);

		return classRecoveryValue * recoveryRateByPassive;
	}

	public static void CalcCurrentRecoveryPoint(ref float currentRecoveryPoint, float deductionElapsedTime, float necessaryRecoveryPoint)
	{
		float groggyRecoveryGageHandler = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GROGGY_RECOVERY_GAGE_UNITY_HANDLER];

		// Each call takes off a fixed share of the points needed. Clamping keeps the value between
		// 0 and that requirement: with 200 needed and a 0.01 handler, each call removes 2.
		currentRecoveryPoint = currentRecoveryPoint - necessaryRecoveryPoint * groggyRecoveryGageHandler;
		currentRecoveryPoint = Mathf.Clamp(currentRecoveryPoint, 0.0f, necessaryRecoveryPoint);
	}

	public static float CalcDownRecoveryOneTabPoint(float oneTabElapsedTime, int touchCount)
	{
		float recoveryTimeScale = Constants.DownRecovery.RecoveryTimeScale;
		float recoveryPointPerTouch = Constants.DownRecovery.RecoveryPointPerTouch;

		// Once the current time has passed oneTabElapsedTime, all touches count in full. Before
		// that, they count in proportion to how much of the TOUCH_COUNT_TIME window has gone by.
		if (Time.time >= oneTabElapsedTime)
			return touchCount * recoveryPointPerTouch * recoveryTimeScale;

		float maxEliminationTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.TOUCH_COUNT_TIME);
		float eliminationTime = Mathf.Max(maxEliminationTime - (oneTabElapsedTime - Time.time), 0.0f);

		// Example: a 1 s window that ends in 0.25 s has 0.75 s elapsed, so the touches give 75% of
		// their full points.
		return eliminationTime * ((touchCount * recoveryPointPerTouch )/ maxEliminationTime) * recoveryTimeScale;
	}

	public static int CalcNecessaryRecoveryPoint(Character target)
	{
		float recoveryRatio = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GROGGY_RECOVERY_RATIO];
		// The requirement rises with missing HP and is never below 200. At 40% HP with ratio 1.5,
		// 60^1.5 ≈ 464.8 gives 465.
		return Mathf.Max(Mathf.RoundToInt(Mathf.Pow(100.0f - (target.normalizeHP * 100.0f), recoveryRatio)), 200);
	}

	public static float CalcHealthDeducationAmount(Character target, float curHP, float hpDeducationRatio)
	{
		// The ratio is a percentage of current HP. The MovableFieldRate gear level then takes that
		// percentage off it: 1000 HP at 10% is 100, and level 20 leaves 80.
		float damage = curHP * hpDeducationRatio * 0.01f;

		float movable = damage * 0.01f * target.stats.GetSpecialExtraLevel(GearOptionType.MovableFieldRate);
		float actualDamage = Mathf.Max(0.0f, damage - movable);
		return actualDamage;
	}

	//연계 시간 커스터 마이징
	public static float CalcRageDuration(BoxerStats stats)
	{
		// Uses 5 s when the Constants singleton is missing, and otherwise its rageTime.
		float defaultValue = 5.0f;

		if (MonoSingleton<Constants>.instance != null)
		{
			defaultValue = MonoSingleton<Constants>.instance.rageTime;
		}

		return defaultValue;
	}

	#region 결과창 계산
	public static float CalcPrizeMoney(float searchedPlayerMoney)
	{
	    float ratio = CalcAddPlunderRatio(searchedPlayerMoney);
	    // Rounds up after adding the plunder percentage: 12,000,000 with ratio 2 gives 12,240,000.
	    return Mathf.CeilToInt(searchedPlayerMoney * (100 + ratio) / 100.0f);
	}
	
	public static float CalcAddPlunderRatio(float searchedPlayerMoney)
	{
	    float result = 0.0f;
	    // One percentage point per 5,000,000, capped at 70 and floored: 12,000,000 gives 2.4,
	    // which becomes 2.
	    if (searchedPlayerMoney / 5000000.0f > 70.0f)
	    {
	        result = 70.0f;
	    }
	    else
	    {
	        result = (searchedPlayerMoney / 5000000.0f);
	    }
	    
	    return Mathf.FloorToInt(result);
	}
	
	public static float CalcDamageToOtherCharacter()
	{
	    // Scores the share of the enemy's HP that was removed, so an enemy left at 30% gives
	    // floor(0.7 × handler).
	    return Mathf.Floor((1.0f - GameManager.enemy.normalizeHP) * MonoSingleton<Constants>.instance.damageToOtherCharacterHandler);
	}
	
	public static float CalcCountDamageToOtherCharacter()
	{
	    var target = GameManager.player.gameResultAttribute;
	    // A zero total returns 0 before the division.
	    if (target.totalAttackDamage == 0)
	        return 0.0f;
	    // The share of all damage dealt by counters, scaled and floored, then capped at
	    // counterAttackDamageHandler.
	    float result = Mathf.Floor((target.counterAttackDamage / target.totalAttackDamage) * MonoSingleton<Constants>.instance.counterScoreHandler);
	    if (result >= MonoSingleton<Constants>.instance.counterAttackDamageHandler)
	    {
	        return MonoSingleton<Constants>.instance.counterAttackDamageHandler;
	    }
	    return result;
	}
	
	public static float CalcComboDamageToOtherCharacter()
	{
	    var target = GameManager.player.gameResultAttribute;
	    if (target.totalAttackDamage == 0)
	        return 0.0f;
	    // Same as the counter score, but it uses the damage dealt by combos and caps at
	    // comboAttackDamageHandler.
	    float result = Mathf.Floor((target.comboAttackDamage / target.totalAttackDamage) * MonoSingleton<Constants>.instance.comboScoreHandler);
	    if (result >= MonoSingleton<Constants>.instance.comboAttackDamageHandler)
	    {
	        return MonoSingleton<Constants>.instance.comboAttackDamageHandler;
	    }
	    return result;
	}
	
	public static float CalcWinTimeScore()
	{
	    // A loss always scores 0.
	    if ((bool)MonoSingleton<GameManager>.instance.isPlayerWin == false)
	        return 0.0f;
	    float minTime = MonoSingleton<Constants>.instance.roundTime * (MonoSingleton<Constants>.instance.roundCount - 1);
	    float maxTime = MonoSingleton<Constants>.instance.roundTime * MonoSingleton<Constants>.instance.roundCount;
	    float restTime = maxTime - GameTime.totalRoundTime;
	    float score = Mathf.Floor(Mathf.Pow(MonoSingleton<Constants>.instance.winTimeMinScoreGuaranteeHandler + restTime / maxTime, MonoSingleton<Constants>.instance.winTimeDecelerationHandler ) * MonoSingleton<Constants>.instance.winTimeHandler);
	    // When more than minTime is left, the full winTimeHandler is returned and the formula
	    // result is not used. Example: 3 rounds of 180 s give minTime 360 and maxTime 540, so a
	    // win at 150 s, with 390 left, returns the full handler.
	    if (restTime > minTime)
	        return MonoSingleton<Constants>.instance.winTimeHandler;
	    return score;
	}
	
	public static float CalcGameResultScore()
	{
	    // The adjustment array must have at least three entries. Index 0 is the default, 1 is a
	    // win where the enemy's isKoDown is false, 2 is a win where it is true, and 3, if present,
	    // is a loss in the final round.
	    if (MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler == null || MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler.Length < 3)
	        return 0.0f;
	    
	    float score = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[0];
	    if ((bool)MonoSingleton<GameManager>.instance.isPlayerWin == true)
	    {
	        var target = GameManager.enemy.gameResultAttribute;
	        if (target.isKoDown == true)
	        {
	            score = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[2];
	        }
	        else
	        {
	            score = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[1];
	        }
	    }
	    else
	    {
	        if (MonoSingleton<GameManager>.instance.currentRoundCount == MonoSingleton<Constants>.instance.roundCount
	            && MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler.Length > 3)
	        {
	            score = MonoSingleton<Constants>.instance.gameResultScoreAdjustmentHandler[3];
	        }
	    }
	    return score * MonoSingleton<Constants>.instance.gameResultScoreHandler;
	}
	
	public static float CalcRemainPlayerHP()
	{
	    // The player's remaining HP fraction, scaled and floored, then capped at
	    // playerRemainHPHandler.
	    float result = Mathf.Floor(GameManager.player.normalizeHP * MonoSingleton<Constants>.instance.remainHPAdjustmentHandler);
	    
	    if (result >= MonoSingleton<Constants>.instance.playerRemainHPHandler)
	    {
	        return MonoSingleton<Constants>.instance.playerRemainHPHandler;
	    }
	    return result;
	}
	
	public static float CalcCounterDamageManagementLevel()
	{
	    var target = GameManager.enemy.gameResultAttribute;
	    // Counter damage the enemy dealt, taken as a share of the player's max HP. The less taken,
	    // the higher the score, floored at 0.
	    float result = Mathf.Floor((1.0f - target.counterAttackDamage * GameManager.player.inverseMaxHP) * MonoSingleton<Constants>.instance.counterDamageManagementLevelHandler);
	    
	    if (result < 0.0f)
	    {
	        return 0.0f;
	    }
	    return result;
	}
	
	public static float CalcComboDamageManagementLevel()
	{
	    var target = GameManager.enemy.gameResultAttribute;
	    // Like the counter version for combo damage, but capped at
	    // comboDamageManagementLevelHandler before the zero floor.
	    float result = Mathf.Floor((1.0f - target.comboAttackDamage * GameManager.player.inverseMaxHP) * MonoSingleton<Constants>.instance.comboDamageManagementLevelAdjustmentHandler);
	    
	    if (result >= MonoSingleton<Constants>.instance.comboDamageManagementLevelHandler)
	    {
	        result = MonoSingleton<Constants>.instance.comboDamageManagementLevelHandler;
	    }
	    
	    if (result < 0.0f)
	    {
	        return 0.0f;
	    }
	    return result;
	}
	
	public static float CalcKOProphecyScore()
	{
	    var result = GameManager.player.gameResultAttribute;
	    // A correct KO prophecy pays in full only when the enemy was KO'd down, and otherwise pays
	    // half. Without a prophecy, a first-round KO win still pays in full.
	    if (result != null && result.isKoProphecy == true)
	    {
	        var opt = GameManager.enemy.gameResultAttribute;
	        if (opt.isKoDown == true)
	        {
	            return MonoSingleton<Constants>.instance.koProphecyHandler * 1.0f;
	        }
	        return MonoSingleton<Constants>.instance.koProphecyHandler * 0.5f;
	    }
	    else if (result != null && result.is1RoundKoWin == true)
	    {
	        return MonoSingleton<Constants>.instance.koProphecyHandler * 1.0f;
	    }
	    return 0.0f;
	}
	
	public static float CalcGainInitiativeScore()
	{
	    var result = GameManager.player.gameResultAttribute;
	    // Partial, normal and complete initiative pay 30%, 70% and 100% of the handler. None and
	    // Not_io pay nothing.
	    switch (result.gainInitiative)
	    {
	        case GainInitiative.Partial_io:
	            return MonoSingleton<Constants>.instance.gainInitiativeHandler * 0.3f;
	        case GainInitiative.io:
	            return MonoSingleton<Constants>.instance.gainInitiativeHandler * 0.7f;
	        case GainInitiative.io_Cumplete_io:
	            return MonoSingleton<Constants>.instance.gainInitiativeHandler * 1.0f;
	        case GainInitiative.None:
	        case GainInitiative.Not_io:
	            return 0.0f;
	    }
	    return 0.0f;
	}
	
	public static float CalcGroggyScore()
	{
	    var opt = GameManager.player.gameResultAttribute;
	    // Get_1 and Get_2 pay half the groggy handler and Get_3 pays all of it. Any other value
	    // pays nothing.
	    switch (opt.groggyScore)
	    {
	        case GroggyScore.Get_1:
	        case GroggyScore.Get_2:
	            return MonoSingleton<Constants>.instance.groggyScoreHandler * 0.5f;
	        case GroggyScore.Get_3:
	            return MonoSingleton<Constants>.instance.groggyScoreHandler * 1.0f;
	    }
	    
	    return 0.0f;
	}
	
	public static float CalcCriticalSuccessRateScore()
	{
	    var opt = GameManager.player.gameResultAttribute;
	    float count = opt.failureCriticalCount + opt.successfulCriticalCount;
	    
	    // No recorded hits at all returns 0 before dividing.
	    if (count <= 0.0f)
	        return 0.0f;
	    
	    // The critical success ratio, scaled and floored, then capped: 3 crits in 12 hits with
	    // adjustment 100 gives 25.
	    float result = Mathf.Floor(opt.successfulCriticalCount / count * MonoSingleton<Constants>.instance.criticalSuccessRateAdjustmentHandler);
	    if (result >= MonoSingleton<Constants>.instance.criticalSuccessRateHandler)
	    {
	        return MonoSingleton<Constants>.instance.criticalSuccessRateHandler;
	    }
	    return result;
	}
	
	public static float GetTotalOffenseScore()
	{
	    // Each of the three totals adds its parts and caps the sum at its own handler on
	    // Constants.
	    var result = CalcDamageToOtherCharacter() + CalcCountDamageToOtherCharacter() +
	        CalcComboDamageToOtherCharacter() + CalcWinTimeScore() + CalcGameResultScore();
	    
	    if (result > MonoSingleton<Constants>.instance.offenseScoreHandler)
	    {
	        return MonoSingleton<Constants>.instance.offenseScoreHandler;
	    }
	    return result;
	}
	
	public static float GetTotalDefenseScore()
	{
	    var result = CalcRemainPlayerHP() + CalcCounterDamageManagementLevel() + CalcComboDamageManagementLevel();
	    
	    if (result > MonoSingleton<Constants>.instance.defenseScoreHandler)
	    {
	        return MonoSingleton<Constants>.instance.defenseScoreHandler;
	    }
	    
	    return result;
	}
	
	public static float GetTotalEntertainerScore()
	{
	    var result = CalcKOProphecyScore() + CalcGainInitiativeScore() +
	        CalcGroggyScore() + CalcCriticalSuccessRateScore();
	    
	    if (result > MonoSingleton<Constants>.instance.entertainerScoreHandler)
	    {
	        return MonoSingleton<Constants>.instance.entertainerScoreHandler;
	    }
	    return result;
	}
	
	public static float CalcFuzzyDamageValue(AttackResult result, Character boxer, float handler)
	{
	    // Only the boxer who was hit gets a value. It is the DP damage as a 0–1 share of that
	    // boxer's current HP, times the handler: 50 on 200 HP gives 0.25 × handler.
	    float damageRate = Mathf.Clamp01(result.damageDP / result.target.curHP);
	    float hitter = (result.target == boxer) ? 1.0f : 0.0f;
	    return damageRate * hitter * handler;
	}
	
	public static eResultWeight GetResultWeight(bool isPlayerWin, long lootedGold, long lootableGold)
	{
	
	    if (isPlayerWin == true)
	    {
	        // On a win, the looted gold as a percentage of lootable gold is sorted into bands by
	        // the table's win thresholds.
	        float ratio = (MonoSingleton<GameManager>.instance.searchedData.lootedGold / (float)MonoSingleton<GameManager>.instance.searchedData.lootableGold) * 100;
	        if (ratio >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_WIN_PERFECT_100])
	        {
	            return eResultWeight.PERFECT_WIN;
	        }
	        else if (ratio >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_WIN_NORMAL_30]
	            && ratio < BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_WIN_PERFECT_100])
	        {
	            return eResultWeight.NORMAL_WIN;
	        }
	        else
	        {
	            return eResultWeight.SMALL_WIN;
	        }
	    }
	
	    // On a loss, looted gold is first divided by RESULT_BONUS. Higher ratios map to milder
	    // loss grades, and anything below the lowest threshold is PERFECT_LOSE.
	    float ratios = (MonoSingleton<GameManager>.instance.searchedData.lootedGold / (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_BONUS]) / MonoSingleton<GameManager>.instance.searchedData.lootableGold * 100;
	    if (ratios >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_LOSE_PERFECT_70])
	    {
	        return eResultWeight.SMALL_LOSE;
	    }
	    else if (ratios >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_LOSE_NORMAL_0]
	        && ratios < BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RESULT_LOSE_PERFECT_70])
	    {
	        return eResultWeight.NORMAL_LOSE;
	    }
	    
	    return eResultWeight.PERFECT_LOSE;
	}
	
	public static MatchResultGrade GetMatchResultGrade()
	{
	    var result = GameManager.player.gameResultAttribute;
	
	    // Without a result record the grade is Invalid.
	    if (result == null)
	        return MatchResultGrade.Invalid;
	
	    // Auto matches always pass true as the win flag, whatever isPlayerWin holds.
	    if (MonoSingleton<GameManager>.instance.matchType == MatchType.AutoMatch)
	        return CommonLogicFunc.GetMatchResultGrade(MonoSingleton<GameManager>.instance.currentRoundCount, true, GameManager.enemy.gameResultAttribute.isKoDown);
	
	    return CommonLogicFunc.GetMatchResultGrade(MonoSingleton<GameManager>.instance.currentRoundCount, (bool)MonoSingleton<GameManager>.instance.isPlayerWin, GameManager.enemy.gameResultAttribute.isKoDown);
	}
	
	public static float CalcImmediatelyDownRecoveryHp(float downHp, float maxHP)
	{
	    float immediatelyQuotaValuePerTouch = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.TOUCH_IMMEDIATELY_RECOVERY];
	    // Each touch restores TOUCH_IMMEDIATELY_RECOVERY percent of max HP, never above max: 5 on
	    // 1000 max HP adds 50.
	    return Mathf.Min(downHp + maxHP * (immediatelyQuotaValuePerTouch / 100.0f), maxHP);
	}
	
	#endregion
}
