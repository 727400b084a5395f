using Marlboro.GearSet;
using UnityEngine;

// A boxer's VIP options in a fight (VipManager gives them for the round as a VipOption): powerUp, rolled when the
// boxer gets up from a knock-down, makes its punches stronger (and every skill of a punch trigger) for a time;
// hitDown, rolled when the boxer knocks the opponent down, keeps the opponent from getting up; megaPunch makes its
// mega punch stronger whenever it has it.
public class VIPOptionSystem
{
	public enum abilityType
	{
		powerUp = 0,
		hitDown,
		megaPunch,
	}

	private VipOption option;
	private float powerUpLeftTime;
	private bool hitDownActive;

	public void Init(VipOption vipOption)
	{
		option = vipOption;
		Reset();
	}

	public void Reset()
	{
		powerUpLeftTime = 0f;
		hitDownActive = false;
	}

	private VipOption.Ability Get(abilityType type)
	{
		return option != null ? option.Get(type) : null;
	}

	public bool IsActivated(abilityType type)
	{
		switch (type)
		{
			case abilityType.powerUp:
				return powerUpLeftTime > 0f;
			case abilityType.hitDown:
				return hitDownActive;
			case abilityType.megaPunch:
				return Get(type) != null;
			default:
				return false;
		}
	}

	// The factor an active option gives (1 when it is not active).
	public float CalcValue(abilityType type)
	{
		VipOption.Ability ability = Get(type);
		if (ability == null || !IsActivated(type))
		{
			return 1f;
		}
		return ability.value;
	}

	// Whether the power-up comes with this getting up (a roll of its chance, in percent).
	public bool ExecuteCondition()
	{
		VipOption.Ability ability = Get(abilityType.powerUp);
		return ability != null && ability.chance.RandomPercent();
	}

	// The boxer got up; a VIP get-up starts the power-up.
	public void OnDownRecoveryComplete(bool vipExecute)
	{
		VipOption.Ability ability = Get(abilityType.powerUp);
		if (vipExecute && ability != null)
		{
			powerUpLeftTime = ability.duration;
		}
	}

	// The boxer knocked its opponent down: hitDown is rolled for this knock-down.
	public void OnOpponentDown()
	{
		VipOption.Ability ability = Get(abilityType.hitDown);
		hitDownActive = ability != null && ability.chance.RandomPercent();
	}

	public void Update(float deltaRoundTime)
	{
		if (powerUpLeftTime > 0f)
		{
			powerUpLeftTime = Mathf.Max(0f, powerUpLeftTime - deltaRoundTime);
		}
	}
}
