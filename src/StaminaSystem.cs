using System;
using UnityEngine;

// A boxer's stamina: a gauge from 0 to 1 that its punches and evades spend (StaminaData's rates, as shares of the
// gauge), that a missed punch or a block costs and that a landed punch wins back; it comes back by itself at
// StaminaData's recovery rate per round second once the boxer has spent none for StaminaData's effect time.
// Below LowStaminaGauge the boxer is warned and its punches lose StaminaData's attack penalty. While the opponent
// is groggy the gauge is full and costs nothing.
public class StaminaSystem : CharacterComponent
{
	public const float LowStaminaGauge = 0.3f;

	private readonly StaminaData data;
	private float _gauge = 1f;
	private float _gaugeThenAttack = 1f;
	private bool warning;

	public event Action<Character, float> onGaugeChange;
	public event Action<Character, bool> onWarningChange;

	public StaminaSystem(Character c)
		: base(c)
	{
		data = new StaminaData(c);
	}

	public override bool enabled
	{
		get { return true; }
	}

	public float gauge
	{
		get { return infiniteGauge ? 1f : _gauge; }
	}

	// The gauge when the boxer's last punch began.
	public float gauge_then_attack
	{
		get { return _gaugeThenAttack; }
	}

	public bool infiniteGauge
	{
		get
		{
			Character opponent = GameManager.GetOpponent(target);
			return opponent != null && opponent.isGroggy;
		}
	}

	// The share of their power the boxer's punches keep: 1, less while its stamina is low.
	public float penaltyValue
	{
		get { return warning ? Mathf.Clamp01(1f - data.penaltyAttack) : 1f; }
	}

	public override void Update()
	{
		if (infiniteGauge || _gauge >= 1f)
		{
			return;
		}
		float delta = GameTime.deltaRoundTime;
		if (delta <= 0f)
		{
			return;
		}
		if (data.activeTimeDelta > 0f)
		{
			data.activeTimeDelta = Mathf.Max(0f, data.activeTimeDelta - delta);
			return;
		}
		SetGauge(_gauge + data.recoveryValue * delta);
	}

	public override void Reset()
	{
		data.activeTimeDelta = 0f;
		_gaugeThenAttack = 1f;
		SetGauge(1f);
	}

	public override void OnCommand(CommandID command)
	{
		switch (command)
		{
			case CommandID.Jab_L:
			case CommandID.Jab_R:
			case CommandID.Hook_L:
			case CommandID.Hook_R:
			case CommandID.Uppercut_L:
			case CommandID.Uppercut_R:
				_gaugeThenAttack = gauge;
				break;
		}
		Spend(data.GetStaminaConsumeValue(command));
	}

	public override void OnAttackResult(AttackResult result)
	{
		if (result.hitter == target)
		{
			if (result.type == AttackResultType.Miss)
			{
				Spend(data.GetStaminaConsumeValue(result));
			}
			if (result.hitter.curAttack != null && result.hitter.curAttack.type != AttackType.Invalid && (result.isHit || result.isDamaged))
			{
				SetGauge(_gauge + data.GetStaminaRecoveryValue(result));
			}
		}
		else if (result.target == target && (result.type == AttackResultType.Block || result.type == AttackResultType.PerfectBlock))
		{
			Spend(data.GetStaminaConsumeValue(result));
		}
	}

	// The opponent turned groggy: the gauge is full while it lasts.
	public void OnActiveGroggyNotice(GroggyState state)
	{
		if (state == GroggyState.Dangerous)
		{
			data.activeTimeDelta = 0f;
			SetGauge(1f);
		}
	}

	private void Spend(float value)
	{
		if (value <= 0f || infiniteGauge)
		{
			return;
		}
		data.ResetActiveTimeData();
		SetGauge(_gauge - value);
	}

	private void SetGauge(float value)
	{
		float next = Mathf.Clamp01(value);
		bool changed = !Mathf.Approximately(next, _gauge);
		_gauge = next;
		if (changed && onGaugeChange != null)
		{
			onGaugeChange(target, _gauge);
		}
		bool low = _gauge < LowStaminaGauge;
		if (low != warning)
		{
			warning = low;
			if (onWarningChange != null)
			{
				onWarningChange(target, warning);
			}
		}
	}
}
