/*
 * Base class for a character's groggy states. It holds a meter kept between 0 and 1, a state time
 * that counts down and can be overridden, and a flag that can disable the meter. Subclasses report
 * their state, react to entering, leaving and attacks, and use CheckState to pick the next state.
 * The base Update only counts the active time down to zero.
 */
using UnityEngine;
using Marlboro.Security;

public abstract class GroggyStateBase : BuffObject {
	protected static float MeterValueMin = 0f;
	protected static float MeterValueMax = 1f;

	protected Character _target;
	private ev_float _meterValue;
	protected ev_bool bGroggyEnable = true;


	public GroggyStateBase(Character c) {
		_target = c;
	}

	protected float meterValue {
		get { return _meterValue; }
		// Any value is clamped into 0..1, so 1.3 is stored as 1.
		set { _meterValue = Mathf.Clamp01(value); }
	}

	protected virtual ev_float stateActiveTime { get; set; }
	protected bool isActiveTime { get { return stateActiveTime > 0; } }

	protected bool isMeterFull {
		get {
			// While groggy is disabled, the meter never counts as full, whatever its value.
			if (!bGroggyEnable) return false;
			return meterValue >= MeterValueMax;
		}
	}

	protected virtual GroggyState CheckState() { return GroggyState.Invalid; }
	public virtual void OnEnter() { }
	public virtual void OnLeave() { }
	public virtual void OnReset() { }
	public virtual void OnAttackResult(AttackResult result) { }
	public virtual void Update(GroggyStateSystem groggySystem) {
		// active time 관리
		if (stateActiveTime > 0) {
			stateActiveTime -= GameTime.deltaTime;
			if (stateActiveTime <= 0) {
				stateActiveTime = 0;
			}
		}
	}

	public virtual bool ShouldGroggyOnDamage(AttackType attack) { return false; }

	public abstract GroggyState state { get; }
}
