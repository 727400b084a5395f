/*
 * Runs a knocked-down character's recovery countdown and wake-up. Init records the HP at the
 * moment of the knockdown, the down animation and the front/side name prefixes. Start then either
 * handles a KO or sets _isCountDownStart and starts the game countdown. Each Update drains HP
 * while the countdown runs, or moves HP or DP by the roll-up rate. RecoveryCompleted stops the
 * countdown, makes the character stand up and resumes the round. It resumes after the
 * Stand-to-Idle transition, or after the optional recovery sequence when that sequence is playing.
 * _isCountDownStart, _isDownRecovery and _motionQueue are shared by these steps and cleared on KO,
 * completion and Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro;
using Marlboro.MatchRound;
using Marlboro.Security;
using Evdebex.Skill;

public class DownRecoverySystem : CharacterComponent, MatchEventHandler {
	protected ev_int _recoveryCount;
	protected ev_int _downCount;
	protected ev_int _recoveryTime;

	protected bool _isDownRecovery;
	protected float _recoveryElapsedTime;
	/// <summary>
	/// Period in seconds over which one full drain amount is applied; the default of 1 is replaced
	/// by the Constants value when that singleton exists.
	/// </summary>
	protected float _hpDeducationActiveTime = 1f;
	protected string _lastDownAnimation;

	protected string downAnimation;
	protected bool _isCountDownStart;
	protected ev_float _downHP;
	protected string prefixFront;
	protected string prefixSide;
	protected float _HpReducePercent;
	/// <summary>
	/// Base of the roll-up rate; during the countdown it tracks the current HP, so a later roll-up
	/// moves at a rate based on that HP.
	/// </summary>
	protected ev_float _rollUpValue = 0f;
	protected bool _isRollup;
	protected bool _isRecoveryIncrease;
	protected bool _immediatelyRecovery;
	protected Queue<string> _motionQueue = new Queue<string>();


	public DownRecoverySystem(Character c) : base(c) {
		if (MonoSingleton<Constants>.instance != null) {
			_hpDeducationActiveTime = MonoSingleton<Constants>.instance.HpDeducationActiveTime;
		}
	}
	public virtual int currentImmediatelyCount { get { return 0; } }
	public int recoveryTime {
		get { return _recoveryTime; }
		set {
			// Kept between 0 and 10, so 15 becomes 10 and -3 becomes 0.
			_recoveryTime = Mathf.Clamp(value, 0, 10);
		}
	}
	public float rollUpValue { set { _rollUpValue = value; } }
	public bool isCountDownStart { get { return _isCountDownStart; } }
	public int downCount { get { return _downCount; } protected set { _downCount = Mathf.Max(0, value); } }
	/// <summary>
	/// Kept within 0 to 100 by the setter.
	/// </summary>
	public float hpReducePercent { get { return _HpReducePercent; } protected set { _HpReducePercent = Mathf.Clamp(value, 0f, 100f); } }


	public event Action<Character> onStart;
	public event Action<Character, bool> onFinish;
	
	public void CheckImpossibleRecovery() {
		if (target.curHP <= 0) {
			KOEventHandler();
		}
	}
	public void SetRecoveryRollup(bool isIncrease) {
		_isRollup = true;
		_isRecoveryIncrease = isIncrease;
	}
	/// <summary>
	/// A rising roll-up stops once DP reaches HP, and a falling roll-up stops once HP reaches 0.
	/// </summary>
	void CheckRollupState() {
		if (_isRollup) {
			if (_isRecoveryIncrease) {
				if (target.curDP >= target.curHP) {
					_isRollup = false;
				}
			} else {
				if (target.curHP <= 0) {
					_isRollup = false;
				}
			}
		}
	}
	void HealthPerformed() {
		if (GameManager.paused) { return; }

		if (_isRollup) {
			// The roll-up moves a full _rollUpValue every 1.5 seconds; for example, 90 at a 1/60 s
			// frame gives 1 point per frame.
			float delta = (float)(Time.deltaTime * (_rollUpValue / 1.5f));
			if (_isRecoveryIncrease) {
				target.ProcRecovery(0f, delta);
			} else {
				target.ProcRecovery(-delta, 0f);
			}
			CheckRollupState();
		}
		else if (target.isDown && !GameManager.rounding && _isCountDownStart) {
			// Drain per frame is deltaTime divided by the active time, times the constant scale;
			// with deltaTime 0.02, active time 1 and scale 1, each frame applies 2% of the
			// computed deduction.
			float factor = Time.deltaTime * (1 / _hpDeducationActiveTime) * Constants.DownRecovery.RecoveryTimeScale;
			float healthDeduction = factor * GameLogicFunc.CalcHealthDeducationAmount(target, _downHP, hpReducePercent);
			target.ProcRecovery(-healthDeduction, 0);
			// Records the HP left after the drain, so a following roll-up starts from this value.
			_rollUpValue = target.curHP;
		}
	}
	protected virtual void DownRecoveryPerformed() {
		if (_isDownRecovery) {
			CheckImpossibleRecovery();
		}
	}
	public override void Update() {
		HealthPerformed();
		DownRecoveryPerformed();
	}
	public override void OnStatsChanged() {
		hpReducePercent = target.stats.downReducePercent;
	}
	public override void Reset() {
		// Listeners of a running countdown get onFinish with false before the state is cleared.
		if (_isCountDownStart) { if (onFinish != null) { onFinish(target, false); } }

		_recoveryCount = 0;
		downCount = 0;
		_recoveryTime = 0;

		_isDownRecovery = false;
		_lastDownAnimation = string.Empty;

		downAnimation = string.Empty;
		_isCountDownStart = false;
		_isRollup = false;
		_downHP = 0;
		prefixFront = string.Empty;
		prefixSide = string.Empty;

		recoveryEffect = null;
		playingSequence = false;
	}
	public virtual void Init(string lastDownAniName, SideType side, AttackType attack) {
		// Each call counts one more down for this character.
		downCount++;
		_lastDownAnimation = lastDownAniName;
		// HP at the moment of the knockdown is the basis for the drain during the countdown.
		_downHP = target.curHP;
		bool bUpper = false;
		bool bLeft = false;
		// The down-animation table in Constants decides front and side when it knows this
		// animation; otherwise the attack type and hit side decide.
		if (MonoSingleton<Constants>.available && MonoSingleton<Constants>.instance.downAnimData.IsExist(lastDownAniName)) {
			MonoSingleton<Constants>.instance.downAnimData.GetData(lastDownAniName, out bUpper, out bLeft);
		}
		else {
			bUpper = attack == AttackType.Uppercut;
			bLeft = side == SideType.Left;
		}
		// These prefixes frame every recovery animation name; an uppercut from the left with an
		// empty step gives "Downrecoveryfront_L".
		prefixFront = bUpper ? "front" : string.Empty;
		prefixSide = bLeft ? "_L" : "_R";
		downAnimation = lastDownAniName;
		hpReducePercent = target.stats.downReducePercent;

		ApplySkillHpDeductionRateUp();
	}
    void ApplySkillHpDeductionRateUp()
    {
        Character op = GameManager.GetOpponent(target);
		float skillAmount = op.GetSkillExecuteAbility(SkillAbilityType.HpReduceRateUp);
		if(skillAmount > 0)
        {
			// The opponent's skill raises the percent by skillAmount percent of itself; 5 with
			// skill 20 gives 5 + 1 = 6, and the result never goes above 10.
			float skillReduce = 0.01f * skillAmount *  hpReducePercent;
			hpReducePercent = Mathf.Min(hpReducePercent + skillReduce, 10);
        }
    }

	public virtual void KOEventHandler() {
		_isCountDownStart = false;
		_isDownRecovery = false;
		// Pending recovery motions are dropped, so only the KO motion stays queued.
		_motionQueue.Clear();
		_motionQueue.Enqueue(GetRecoveryAnimName("0loof"));
		if (onFinish != null) { onFinish(target, false); }
	}
	protected string GetRecoveryAnimName() {
		return GetRecoveryAnimName(string.Empty);
	}
	protected string GetRecoveryAnimName(string stepName) {
		return string.Format("Downrecovery{0}{1}{2}", prefixFront, stepName, prefixSide);
	}
	protected virtual bool CheckKo() {
		bool ko = (target.curHP == 0);
		Character op = GameManager.GetOpponent(target);
		// The down also counts as a KO when the opponent's VIP hitDown option is active, even if
		// HP is above zero.
		bool attack = op.CheckVIPOptionActivated(VIPOptionSystem.abilityType.hitDown);
		return ko || attack;
	}

	/// <summary>
	/// 다운 회복 시작
	/// </summary>
	public virtual void Start() {
		if (CheckKo()) {
			// The KO path never starts the countdown, and the fight-mode KO event fires only in
			// FightMode.
			KOEventHandler();
			if (MonoSingleton<GameManager>.instance.curGameMode is FightMode) {
				(MonoSingleton<GameManager>.instance.curGameMode as FightMode).KOEvent();
			}
		} else {
			// Setting the flag before the game countdown starts lets HealthPerformed begin
			// draining on the next Update.
			_isCountDownStart = true;
			MonoSingleton<GameManager>.instance.CountDownStart();

			if (MonoSingleton<GameManager>.instance.isReplayMatch && MonoSingleton<ReplayManager>.available) {
				MonoSingleton<ReplayManager>.instance.OnSyncDownEvent();
			}

			if (onStart != null) { onStart(target); }
		}
	}
	System.Collections.IEnumerator OnDelayCountDown() {
		// Waits 0.01 seconds and then starts the countdown the same way Start does.
		yield return new WaitForSeconds(0.01f);
		_isCountDownStart = true;
		MonoSingleton<GameManager>.instance.CountDownStart();
	}
	public virtual void ProcRecovery() { }
	public virtual void RecoveryCompleted(bool vipExecute = false) {
		// The wake-up steps run only while a recovery is active; the opponent idle and
		// onFinish(true) below run in every case.
		if (_isDownRecovery) {
			_motionQueue.Clear();
			_isDownRecovery = false;
			_isCountDownStart = false;

			bool vipSkillExecute = vipExecute;

			if (MonoSingleton<GameManager>.available) {
				if (!vipExecute) {
					// Unless the caller already forced it, the VIP option's own condition decides
					// whether the VIP stand-up applies.
					vipSkillExecute = target.skillSystem.vipOptionSystem.ExecuteCondition();
				}
				MonoSingleton<GameManager>.instance.OnWakeUpListener(target, _immediatelyRecovery, vipSkillExecute);
                PoolExtension.DespawnAll(PoolExtension.PoolName.RoundEffect);
                MonoSingleton<GameManager>.instance.CountDownStop();
			}
			StandUp(vipSkillExecute);
			// A recovery sequence is started after stand-up, and the round then resumes only when
			// it ends.
			if (hasRecoveryEffect) {
				PlaySequence();
			}
		}

		Character op = GameManager.GetOpponent(target);

		if (op != null) { op.Idle(); }
		_immediatelyRecovery = false;
		if (onFinish != null) { onFinish(target, true); }
	}

	void StandUp(bool vipExecute) {
		// Subscribing before StandUp makes sure the Stand-to-Idle change is caught; OnStandUpDone
		// removes the handler again.
		target.onStateChange += OnBoxerStateChange;
		target.StandUp(vipExecute);
	}

	void OnStandUpDone() {
		target.onStateChange -= OnBoxerStateChange;

		// While a sequence is playing, its completion callback resumes the round instead, so the
		// round resumes exactly once.
		if (playingSequence) {
			// 캐릭터 별 재생해야할 연출이 존재할 경우 연출 완료시 라운드를 재개합니다.
			return;
		}

		RoundResume();
	}

	void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur) {
		// Only this character's move from Stand to Idle counts as finished standing up.
		if (boxer == target && prev == BoxerState.Stand && cur == BoxerState.Idle) {
			OnStandUpDone();
		}
	}

	void RoundResume() {
		MonoSingleton<GameManager>.instance.RoundResume();
	}
	public virtual void ApplyImmediatelyDownEffect() { }
	public virtual void ApplyForceDownRecovery(bool isFullRecovery) { }
	public virtual void OnStartGame(MatchType matchType) { }
	public virtual void OnEndGame() { }

	string recoveryEffect;
	bool playingSequence;

	bool hasRecoveryEffect {
		get {
			return !string.IsNullOrEmpty(recoveryEffect);
		}
	}

	public void SetRecoveryEffect(string sequenceName) {
		recoveryEffect = sequenceName;
	}

	void PlaySequence() {
		var sequence = MonoSingleton<SequenceManager>.instance.FindSequence(recoveryEffect, target, string.Empty);
		// When no sequence is found, playingSequence stays false, so OnStandUpDone resumes the
		// round itself.
		if (sequence == null) {
			return;
		}

		playingSequence = true;

		MonoSingleton<SequenceManager>.instance.Play(sequence.name, target, null, 0f, SequenceManager.DefaultPlaybackRate, PlayMode.StopSameLayer, s => {
			// The effect name is cleared so the sequence plays only once for this recovery, and
			// then the round resumes.
			recoveryEffect = null;
			playingSequence = false;
			RoundResume();
		});
	}
}
