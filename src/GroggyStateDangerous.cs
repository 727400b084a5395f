/*
 * Runs the Dangerous groggy state, whose remaining time is kept in the character's PlayMaker
 * variable "groggyTime". OnEnter resets the state, shows the effects, sets the time from the
 * constants table and notifies sound, sequences, UI, AI and the opponent. Each Update subtracts
 * frame time plus any bonus from recovery input and returns to Normal at zero. OnRecovery, called
 * per input, adds that bonus and speeds up the groggy animation. The speed falls back to 1 when no
 * input arrives for 0.1 seconds. OnLeave resets the state and sends the matching end notices.
 */
using UnityEngine;
using Marlboro;
using Marlboro.Xml;
using Marlboro.Constants;
using Marlboro.Security;
using HutongGames.PlayMaker;


public class GroggyStateDangerous : GroggyStateBase {
	/// <summary>
	/// Computed once, when the instance is created.
	/// </summary>
	private float groggyReduceTime = GameLogicFunc.CalcGroggyRecovery();

	private FsmFloat _groggyTime;
	private ev_float _aniSpeed;

	private GameObject effectInstance;
	private GroggyEffect groggyEffect;
	private Animation groggyAni;
	private static GameObject hairlineEffect;

	float reduceTime = 0f;
	float lastInputTime = 0f;

	public GroggyStateDangerous(Character c) : base(c) {
		// Storing the time in the FSM variable lets the PlayMaker graph read the same value;
		// without that variable, the time reads 0.
		_groggyTime = _target.fsm.FsmVariables.GetFsmFloat("groggyTime");
	}

	protected override ev_float stateActiveTime {
		get { return _groggyTime != null ? _groggyTime.Value : 0f; }
		set {
			if (_groggyTime != null) {
				_groggyTime.Value = Mathf.Max(0f, value);
			}
		}
	}

	float aniSpeed {
		get { return _aniSpeed; }
		// Animation speed is kept between 1 and 5.
		set { _aniSpeed = Mathf.Clamp(value, 1f, 5f); }
	}

	public override GroggyState state { get { return GroggyState.Dangerous; } }

	/// <summary>
	/// Replaces the base countdown; CheckState subtracts the time here and asks the system to
	/// change state.
	/// </summary>
	public override void Update(GroggyStateSystem groggySystem) {
		var newState = CheckState();
		if (newState != state) {
			groggySystem.ChangeState(newState);
		}
	}

	protected override GroggyState CheckState() {
		CheckAniSpeed();
		// The recovery bonus is subtracted only once; for example, 2.0 - 0.02 - 0.3 leaves 1.68,
		// and reduceTime is cleared on both paths.
		stateActiveTime = stateActiveTime - GameTime.deltaTime - reduceTime;
		if (stateActiveTime <= 0) {
			stateActiveTime = 0;
			reduceTime = 0f;
			return GroggyState.Normal;
		}

		reduceTime = 0f;

		return GroggyState.Dangerous;
	}

	void CheckAniSpeed() {
		// Real time is used, so the speed drops back to 1 once 0.1 seconds pass without recovery
		// input, even when game time is paused.
		if (aniSpeed > 1f && Time.realtimeSinceStartup - lastInputTime >= 0.1f) {
			aniSpeed = 1f;
			RefreshAniSpeed();
		}
	}

	public override void OnEnter() {
		// OnReset runs first because it sets the time to zero; the time is set again below.
		OnReset();
		ShowEffect();

		stateActiveTime = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get( ConstantsType.groggyVariableTime );

		SoundManager.OnGroggyStart();
		SequenceManager.OnGroggyStart();
		MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnGroggy", _target);
		AiManager.OnGroggy(_target);

		Character op = GameManager.GetOpponent(_target);
		op.OnActiveGroggyNotice(state);
	}

	public override void OnLeave() {
		OnReset();
		SoundManager.OnGroggyOut();
		SequenceManager.OnGroggyEnd();
		MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnGroggyEnd", _target);
		_target.ApplySkillCooltime(SkillPrioritiesType.Groggy);
		AiManager.OnGroggyEnd(_target);
		Character op = GameManager.GetOpponent(_target);
		op.OnDeactiveGroggyNotice(state);
	}

	public override void OnReset() {
		stateActiveTime = 0;

		aniSpeed = 1f;

		HideEffect();
		RefreshAniSpeed();

		SoundManager.OnGroggyEnd();
		SequenceManager.OnGroggyEnd();
	}

	public void OnRecovery() {
		reduceTime = groggyReduceTime;
		// Each input adds 0.5 up to 5, so after 8 inputs the speed stops rising.
		aniSpeed += 0.5f;

		lastInputTime = Time.realtimeSinceStartup;
		RefreshAniSpeed();
	}

	void RefreshAniSpeed() {
		_target.SetAnimSpeed("Groggy", aniSpeed);
		if (groggyAni != null) {
			// Speeds up every clip of the spawned effect as well, so it stays in step with the
			// character.
			foreach (AnimationState state in groggyAni) {
				state.speed = aniSpeed;
			}
		}
	}

	public void ShowEffect() {
		if (effectInstance == null) {
			var newObject = PoolExtension.Spawn( "GroggyEffect", "PH2_Ef_Groggy1" );
			// When the pool returns nothing, the method returns early and the hairline effect is
			// not spawned either.
			if ( newObject == null ) { return; }

			effectInstance = newObject;
			groggyEffect = newObject.GetComponentInChildren<GroggyEffect>();
			groggyAni = newObject.GetComponentInChildren<Animation>();

			groggyEffect.UpdateTarget(_target);
		}

		// The hairline effect is a static field shared by all instances, so only one is spawned,
		// and HideEffect on any instance removes it.
		if (hairlineEffect == null) {
			hairlineEffect = PoolExtension.Spawn( "RoundEffect", "TCH_EF_hairline" );
		}
	}

	public void HideEffect() {
		if (effectInstance != null) {
			MonoSingleton<PoolExtension>.instance.DespawnEffect( "GroggyEffect", effectInstance );
			effectInstance = null;
		}

		if (hairlineEffect != null) {
			MonoSingleton<PoolExtension>.instance.DespawnEffect( "RoundEffect", hairlineEffect );
			hairlineEffect = null;
		}
	}
}
