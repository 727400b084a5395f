/*
 * Tracks a boxer's rage gauge, kept between 0 and 1, and moves the boxer between Calm and Angry as
 * it fills and drains. Attack results arriving through OnAttackResult change the gauge through
 * skill and buff modifiers, and UpdateState switches to Angry once the gauge reaches GaugeMax.
 * Each Update drains the gauge at _consumeValue per second while Angry, grows it while blocking if
 * a guard bonus is set, and subtracts clinch and recovery-block penalties; reaching zero while
 * Angry calls Calm. Entering and leaving rage plays or restores a looping color effect and
 * notifies GameManager. Update and most attack handling run only while GameManager.rounding is
 * true.
 */
using UnityEngine;
using Marlboro.Xml;
using Marlboro.MatchRound;
using Marlboro.Constants;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.Security;

public class RageSystem : CharacterComponent, RoundEventHandler, MatchEventHandler
{
	/// <summary>
	/// Only Calm and Angry are assigned in this class; isRage counts any state other than Calm as
	/// raging.
	/// </summary>
	public enum eState
	{
		Calm,
		Angry,
		Rage,
	}

	public static readonly float GaugeMax = 1.0f;
	public static readonly float GaugeMin = 0.0f;

	protected ColorEffect _colorEffect;
	protected float _normalizedGauge; //< 0~1
	protected ev_int _state;
	protected ev_float _initGauge = 0.0f;
	/// <summary>
	/// Gauge drained per second while Angry; duration is its reciprocal, so the default 0.2 empties
	/// a full gauge in 5 seconds.
	/// </summary>
	protected float _consumeValue = 0.2f;
	/// <summary>
	/// Time.time of the last UpdateGauge pass, so a second call in the same frame changes nothing.
	/// </summary>
	protected float lastUpdatedTime;

	/// <summary>
	/// Drain percentage read from the RestrictRageRecoveryBuff while that buff is active; zero
	/// means no buff or not read yet.
	/// </summary>
	protected float rageRecoveryBlockValue;

	private bool IncreaseOnGuard = false;
	/// <summary>
	/// Seconds the boxer must stay in its current state before the guard gain starts; loaded from
	/// the constants table on the first AddGaugeIncreaseOnGuard call and never negative.
	/// </summary>
	private ev_float? activeTimeOnGuard = null;
	private ev_float increaseValueOnGuard = 0.0f;
	private ev_float increaseValueOnEvadeMegaPunch = 0.0f;

	public RageSystem(Character c) : base(c)
	{
		// Rage length comes from the stats and is stored as a per-second drain through the
		// duration setter.
		duration = GameLogicFunc.CalcRageDuration(c.stats);
		_colorEffect = c.colorEffect;
	}

	private float IncreaseValueOnGuard
	{
		get { return increaseValueOnGuard; }
		// The stored rate is clamped to 0..1 but the flag is set from the raw value, so guard gain
		// is on only for a positive sum.
		set
		{
			increaseValueOnGuard = Mathf.Clamp01(value);
			IncreaseOnGuard = value > 0.0f;
		}
	}

	private float IncreaseValueOnEvadeMegaPunch
	{
		get { return increaseValueOnEvadeMegaPunch; }
		set { increaseValueOnEvadeMegaPunch = Mathf.Clamp01(value); }
	}

	private float initGauge
	{
		get { return _initGauge; }
		set { _initGauge = Mathf.Clamp01(value); }
	}

	public override bool enabled { get { return GameManager.rounding; } }
	protected eState state { get { return (eState)(int)_state; } set { _state = (int)value; } }
	public bool isRage { get { return state != eState.Calm; } }
	public float gauge { get { return _normalizedGauge; } set { _normalizedGauge = Mathf.Clamp01(value); } } //< 0~1
	/// <summary>
	/// Converts between seconds of rage and drain per second: setting 4 stores 0.25, and a zero or
	/// negative length stores 0, which reads back as float.MaxValue.
	/// </summary>
	public float duration { get { return (_consumeValue > GaugeMin) ? (GaugeMax / _consumeValue) : float.MaxValue; } set { _consumeValue = (value > GaugeMin) ? (GaugeMax / value) : GaugeMin; } }

	public override void OnStatsChanged()
	{
		duration = GameLogicFunc.CalcRageDuration(target.stats);
	}

	/// <summary>
	/// Clears the starting gauge and both bonus rates, so the next match starts empty unless
	/// SetInitGauge is called again.
	/// </summary>
	public override void OnOptionReset()
	{
		SetInitGauge(0.0f);
		ResetGaugeIncreaseValues();
	}

	/// <summary>
	/// Returns to Calm by setting the state directly rather than calling Calm, so no rage-end
	/// notification or clinch skill reset is sent, and the color snaps back at once.
	/// </summary>
	public override void Reset()
	{
		state = eState.Calm;
		gauge = 0.0f;
		ShowEffect(false);
		ResetColorAnim();
	}

	private void ShowEffect(bool show)
	{
		if(show)
		{
			PlayColorAnim();
		}
		else
		{
			RestoreColorAnim();
		}
	}

	public override void Update()
	{
		if(!enabled) return;

		// 클린치 시 분노게이지 감소
		if(target.isClinching)
		{
			ApplyRageDeductionClinch();
		}

		// 0. All related to updating and calculating gauge(only for suporting measures)
		UpdateGauge();

        // Runs after UpdateGauge, so the recovery block drain comes on top of the normal rage
        // drain in the same frame.
        OnUpdateToRageRecoveryBlock();
	}

    private void OnUpdateToRageRecoveryBlock()
    {
        if ( !target.CheckBuffActivated(SkillAbilityType.RestrictRageRecoveryBuff))
        {
            rageRecoveryBlockValue = 0;
            return;
        }

        // The buff value is read once and cached until the buff ends.
        if (rageRecoveryBlockValue == 0)
        {
            rageRecoveryBlockValue = target.GetBuffAbilityValue(SkillAbilityType.RestrictRageRecoveryBuff, SkillAbilityType.RestrictStateRageRecovery);
        }

        if (isRage)
        {
            // 분노 시간만큼 감소
            float moment = GameLogicFunc.CalcRageDuration(target.stats);
            // While raging the drain is scaled by base duration over current duration, so an
            // extended rage loses less per second: value 10, base 5 s, extended 10 s gives 10 *
            // 0.5 * 0.01 = 0.05 per second.
            gauge -= rageRecoveryBlockValue * ((moment / duration)) * 0.01f * GameTime.deltaRoundTime; ;
        }
        else
        {
            // 계산식 : 스킬수치 * 0.01 * 초
            gauge -= rageRecoveryBlockValue * 0.01f * GameTime.deltaRoundTime;
        }
    }

	private void UpdateGauge()
	{
		bool useless = lastUpdatedTime == Time.time;
		// Nothing changes while the boxer is down or on a second pass within one frame.
		if(target.isDown || useless) return;

		switch(state)
		{
			case eState.Calm:
				UpdateGuageOnGuard();
				break;
			case eState.Angry:
				UpdateGaugeOnAngry();
				break;
			default: break;
		}

		lastUpdatedTime = Time.time;
	}

	private void UpdateGaugeOnAngry()
	{
		gauge -= GameTime.deltaTime * _consumeValue;
		// An exact zero test holds because the gauge setter clamps any overshoot to 0.
		if(gauge == GaugeMin)
		{
			Calm();
		}
	}

	/// @note usequencer callback
	public override void OnAttackResult(AttackResult result)
	{
		// Attack results are ignored outside a round and while the intro tutorial runs.
		if(!enabled || IntroTutorialManager.instance.use)
		{
			return;
		}

		if(!result.isMiss)
		{
			// The blow deduction applies even while raging, since it runs before the isRage return
			// below.
			ApplyRageDeductionBlow(result); // 2013-12-26 펀치 맞을때 분노 게이지 감소 추가
		}

		// 1. All rages and no calm
		if(isRage || (target.isSuperArmor && target.superArmorLeftTime > 0.0f))
		{
			return;
		}
		float addRage = GameLogicFunc.CalcRageGauge(result, target);
		// A missed mega punch aimed at this boxer adds the flat evade bonus on top of the computed
		// gain.
		if (CheckEvadeMegaPunch(result))
		{
			addRage += IncreaseValueOnEvadeMegaPunch;
		}
		if(addRage > 0.0f)
		{

			// 아드레날린 적용 (기본 분노 게이지량의 1.0f)
			AdditionalRageAdrenaline(result, ref addRage);

			// AddRageGauge checks the enabled, rage and buff conditions again and may enter rage.
			AddRageGauge(addRage);
		}

		// Misses skip the on-hit skill bonus and the state check.
		if(result.type == AttackResultType.Miss) return;

		ApplySkillRageDeductionAbility(result);

		// 9. Apply rage state (다른 작업들이 모두 끝난 후에 해야할 작업들은 가장 나중에 해야한다)
		UpdateState();
	}

	private bool CheckEvadeMegaPunch(AttackResult result)
	{
		if (!result.isMiss || result.target != target)
		{
			return false;
		}
		return result.isMegaPunchAttack;
	}

	/// @note usequencer callback
	public override void OnFakeFunctionCall()
	{
		// Builds an Invalid result against the opponent and runs the same helpers as
		// OnAttackResult; with the Invalid type, the adrenaline and on-hit helpers return without
		// changes, and the CalcRageGauge result is not used.
		AttackResult result = new AttackResult(target, GameManager.GetOpponent(target), AttackResultType.Invalid, 0.0f, 0.0f, false, false, false, SkillAbilityType.CritDamage);

		float tempAdd = 0.0f;

		ApplyRageDeductionBlow(result); // 2013-12-26 펀치 맞을때 분노 게이지 감소 추가
		AdditionalRageAdrenaline(result, ref tempAdd);
		
		ApplySkillRageDeductionAbility(result);

		GameLogicFunc.CalcRageGauge(result, target);
	}

	private void ApplySkillRageDeductionAbility(AttackResult result)
	{
		// 5-2. 공격 시 다음 펀치의 분노 게이지 추가
		// 우선순위 변경으로 인한 선행 작업 병행
		ApplySkillAdditionalRageBlow(result);
	}

	// 2013-12-26 펀치 맞을때 분노 스킬 적용 설정
	private void ApplyRageDeductionBlow(AttackResult result)
	{
		// The hitter's skill removes a percentage of this boxer's gauge: 30 takes 0.3 off, floored
		// at 0.
		float deductionValue = result.hitter.GetSkillExecuteAbility(SkillAbilityType.RemoveRageByAttacked);

		if(deductionValue > 0.0f)
		{
			// 무한 분노 스킬 시 자신의 스킬 공격으로 인한 분노 게이지 감소 방지
            if (result.hitter == target) 
			    return;

			gauge = Mathf.Max((float)(gauge - (deductionValue / 100.0)), 0.0f);	
			gauge = Mathf.Clamp01(gauge);
		}
	}

	private void ApplyRageDeductionClinch()
	{
		// 클린치 상태였을 경우 & 트라이클린치모션이 아닐 경우
		if( target.clinchTime > 0.0f && target.isTriedToClinch == false )
		{
			// 상대 스킬 참조
			Character opponent = GameManager.GetOpponent(target);

			// 클린치 시 분노게이지 감소 적용
			float deductionValue = opponent.GetPassiveSkillExecuteAbility(SkillAbilityType.RemoveRageByClinch);
			if( deductionValue > 0.0f )
			{
				// Scaled by frame time, so a value of 20 removes 0.2 per second of sustained
				// clinch.
				float ratio = ( GameTime.deltaTime * ( deductionValue / 100.0f ) );

				gauge -= ratio;
			}
		}
	}

	// 2013-12-26 펀치 공격 시 분노 스킬 적용 설정 추가
	private void ApplySkillAdditionalRageBlow(AttackResult result)
	{
		if(GameManager.rounding == false || result.type == AttackResultType.Invalid)
		{
			return;
		}

		// Skipped while the recovery restricting buff is on, as in AddRageGauge.
		if( target.CheckBuffActivated(SkillAbilityType.RestrictRageRecoveryBuff) )
		{
			return;
		}
		
		//--------------------------------//
		// 스킬 적용
		//--------------------------------//
		// 펀치를 써서 맞췄을 경우
		{
			// 스킬 수치
			float additionalRageRatio = target.GetSkillExecuteAbility(SkillAbilityType.AddGaugeOnHit);

			if(additionalRageRatio > 0.0f)
			{
				// The bonus is a percentage of the current gauge, so a gauge of 0.5 with a value
				// of 20 becomes 0.6.
				gauge += gauge * additionalRageRatio * 0.01f;
			}
		}
	}

	private bool AdditionalRageJab(AttackResult result, float addValue)
	{
		if(isRage || GameManager.rounding == false || result.type == AttackResultType.Invalid)
		{
			return false;
		}

		if(target.CheckBuffActivated(SkillAbilityType.RestrictRageRecoveryBuff))
		{
			return false;
		}

		// 펀치를 써서 맞췄을 경우
		if (result.type == AttackResultType.Hit || result.type == AttackResultType.Damaged)
		{
			if (result.hitter.Equals(target) && result.hitter.curAttack != null && result.hitter.curAttack.type == AttackType.Jab)
			{
				// 스킬 수치
				float additionalRageRatio = target.GetPassiveSkillExecuteAbility(SkillAbilityType.AddGaugeOnJabHit);

				if (additionalRageRatio > 0.0f)
				{
					// Adds the base value plus its percentage bonus to the gauge, so 0.1 at 50
					// adds 0.15, and returns true to report the change.
					gauge = gauge + (addValue + (addValue * (additionalRageRatio*0.01f)));
					return true;
				}
			}
		}

		return false;
	}

	private void AdditionalRageAdrenaline(AttackResult result, ref float addValue)
	{
		if(isRage || GameManager.rounding == false || result.type == AttackResultType.Invalid)
		{
			return;
		}

		if(target.CheckBuffActivated(SkillAbilityType.RestrictRageRecoveryBuff))
		{
			return;
		}

		if (result.type == AttackResultType.Hit || result.type == AttackResultType.Damaged)
		{
			// 스킬 수치
			float additionalRageRatio = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SharplyAddGaugeOnGuardByAttacked);

			if (additionalRageRatio > 0.0f)
			{
				// The ratio is a percentage bonus applied through the ref parameter, so the caller
				// sees the raised value.
				addValue = addValue * (1.0f + (additionalRageRatio * 0.01f));
			}
		}
	}

	// 다음 공격 효과
	private void ApplySkillAdditionalRage(AttackResult result)
	{
		//--------------------------------//
		// 공통 체크
		//--------------------------------//
		// 현재 분노 상태이거나 분노 시스템이 작동하지 않을 경우 종료
		if(isRage || GameManager.rounding == false || result.type == AttackResultType.Invalid)
		{
			return;
		}

		// 분노 필요량 감소의 기절 스킬 효과가 있을 경우 종료
		if( target.CheckBuffActivated(SkillAbilityType.RestrictRageRecoveryBuff) )
		{
			return;
		}
		
		//--------------------------------//
		// 스킬 적용
		//--------------------------------//
		{
			// 스킬 수치
			float additionalRageRatio = target.GetPassiveSkillExecuteAbility(SkillAbilityType.SharplyAddGaugeOnBlockByAttacked);
			
			if( additionalRageRatio > 0.0f )
			{
				gauge += gauge * additionalRageRatio * 0.01f;
			}
		}

	}

	// 분노 시간 증가 스킬 적용
	private void ApplySkillRageTimeUp()
	{
		if(! isRage) return;

		float additionalForRageDurationRatio = target.GetPassiveSkillExecuteAbility(SkillAbilityType.RayAdRoarOnChargeAttack);

		if(additionalForRageDurationRatio > 0.0f)
		{
			float current = GameLogicFunc.CalcRageDuration(target.stats);

			// Extends the stat duration by the skill percentage, so 5 seconds at 40 becomes 7;
			// without the skill the stat duration is restored, undoing any earlier extension.
			duration = current + additionalForRageDurationRatio * 0.01f * current;
		}
		else
		{
			duration = GameLogicFunc.CalcRageDuration(target.stats);
		}
	}

	// 클린치 등장 스킬 적용
	private void ApplySkillClinchAppear(bool isActive)
	{
		Character opponent = GameManager.GetOpponent(target);
		if(opponent == null)
		{
			return;
		}

		// 액티브 스킬 수치
		float additionalClinchRatio = opponent.GetPassiveSkillExecuteAbility(SkillAbilityType.AddAdderallClinchConfirm);
		if( additionalClinchRatio > 0.0f )
		{
			// Turns the opponent's clinch skill on when rage starts and off when it ends.
			opponent.ApplyActiveSkillClinch(isActive);
		}
	}

	// 분노 상태일 경우 클린치 등장 및 해제 스킬 적용(순서 이슈때문에 나눔)
	private void OnActiveSkillClinchAppear()
	{
		if(! isRage) return;

		ApplySkillClinchAppear(true);
	}

	/// < 분노 상태 변경
	private void Calm()
	{
		// Also reached when this boxer starts a mega punch, which spends the whole gauge.
		state = eState.Calm;
		ShowEffect(false);
		gauge = GaugeMin;

		// 클린치 상태 초기화
		ApplySkillClinchAppear(false);

		// Notify family callbacks
		GameManager.OnRageEnd(target);
	}

	private void Angry()
	{
		// Keeps a repeat call from restarting the effect and sending the notifications twice.
		if(state == eState.Angry) return;

		state = eState.Angry;
		ShowEffect(true);

		// 분노 시간 증가 스킬 우선 적용
		ApplySkillRageTimeUp();
		
		// 클린치 체크 스킬 우선 적용
		OnActiveSkillClinchAppear();

		target.OnRage();

		// Notify family callbacks		
		GameManager.OnRage(target);
	}

	public void SetInitGauge(float value)
	{
		initGauge = value;
	}

	public void AddRageGauge(float value, bool isAddForce = false)
	{
		// isAddForce skips the enabled, rage and buff checks, so the gain applies even during rage
		// or outside a round.
		if(!isAddForce)
		{
			if(!enabled || isRage)
			{
				return;
			}

			if(target.CheckBuffActivated(SkillAbilityType.RestrictRageRecoveryBuff))
			{
				return;
			}
		}

		gauge += value;
		UpdateState();
	}

	public void ForceRageGauge(float value)
	{
		// Sets the gauge with no checks; a value of 1 or more enters rage at once.
		gauge = value;
		UpdateState();
	}

	protected void UpdateState()
	{
		// Only a non-raging boxer with a full gauge becomes Angry.
		if(isRage || gauge < GaugeMax) return;

		Angry();
	}

	public override void OnMegaPunchStart(Character hitter)
	{
		// Only the puncher's own system reacts; launching the mega punch ends rage and empties the
		// gauge, then the color snaps back without a fade.
		if(target != hitter) return;
		Calm();

		ResetColorAnim();
	}

	public void OnBreakTimeSelect()
	{
		// Fills the gauge without changing state; the switch to Angry waits for a later
		// UpdateState, such as the one in OnRoundStart.
		gauge = GaugeMax;
	}

	public void OnRoundStart()
	{
		UpdateState();
	}

	public void OnRoundEnd()
	{
	}

	public void OnRoundResumeAfterDown()
	{
	}

	public void OnStartGame(MatchType matchType)
	{
		// Each match starts from the value set through SetInitGauge, already clamped to 0..1.
		gauge = initGauge;
	}

	public void OnEndGame()
	{
	}

	private void PlayColorAnim()
	{
		_colorEffect.Play(Constants.instance._RageColorStart, Constants.instance._RageColorEnd, Constants.instance._RageColorDuration, OnFinishColorAnim, false);
	}

	private void RestoreColorAnim()
	{
		_colorEffect.Restore(Constants.instance._RageColorFadeout);
	}

	private void ResetColorAnim()
	{
		_colorEffect.Restore(0.0f);
	}

	private void OnFinishColorAnim()
	{
		if(!isRage)
		{
			RestoreColorAnim();
			return;
		}

		Color color_first = Constants.instance._RageColorStart;
		Color color_second = Constants.instance._RageColorEnd;
		float duration = Constants.instance._RageColorDuration;
		// The endpoints are swapped when the last pass ended on the end color, so the tint swings
		// back and forth for as long as rage lasts.
		if(color_second == _colorEffect.current)
		{
			Color temp = color_second;
			color_second = color_first;
			color_first = temp;
		}

		_colorEffect.Play(color_first, color_second, duration, OnFinishColorAnim, false);
	}

	public void AddGaugeIncreaseOnGuard(float increaseValue)
	{
		if (activeTimeOnGuard.HasValue == false)
		{
			float data = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.RAGE_ACTIVE_TIME_AFTER_IDLE);

			activeTimeOnGuard = (ev_float)Mathf.Max(0.0f, data);
		}

		// Bonuses stack, and the setter caps the total at 1 per second.
		IncreaseValueOnGuard += increaseValue;
	}

	public void AddGaugeIncreaseOnEvadeMegaPunch(float increaseValue)
	{
		IncreaseValueOnEvadeMegaPunch += increaseValue;
	}

	public void ResetGaugeIncreaseValues()
	{
		IncreaseValueOnGuard = 0.0f;
		IncreaseValueOnEvadeMegaPunch = 0.0f;
	}

	private void UpdateGuageOnGuard()
	{
		if (IncreaseOnGuard == false)
		{
			return;
		}

		// Gain needs the Block state held for at least activeTimeOnGuard round seconds.
		if (target.CheckState(BoxerState.Block) == false || (activeTimeOnGuard.HasValue && (ev_float)target.roundTimeInCurrentState < activeTimeOnGuard.Value))
		{
			return;
		}

		// A rate of 0.25 fills an empty gauge in 4 seconds of blocking.
		var gaugeUsed = Mathf.Max(0.0f, GameTime.deltaRoundTime * IncreaseValueOnGuard);
		gauge += gaugeUsed;
		if (gauge >= GaugeMax)
		{
			Angry();
		}
	}

	private void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur)
	{
		if(boxer != target || prev != BoxerState.Block)
		{
			return;
		}
	}
}
