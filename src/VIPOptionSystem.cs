/*
 * A boxer's VIP option in a fight. The option (VipManager.GetVipOption) names one ability, the raise
 * it gives and its trigger rate; Init rolls, for the round, whether the option comes into play. While
 * it is, IsActivated answers true for its ability and CalcValue gives the multiplier the damage and
 * recovery rules apply (1 + raise / 100); otherwise the multiplier is 1.
 */
using Marlboro.GearSet;

public class VIPOptionSystem
{
	public enum abilityType
	{
		None = 0,
		/// <summary>Raises the damage of the mega punch.</summary>
		megaPunch = 1,
		/// <summary>A down the boxer deals keeps the opponent from getting up at once.</summary>
		hitDown = 2,
		/// <summary>Raises the damage of every punch.</summary>
		powerUp = 3,
	}

	private VipOption option = null;
	private bool activated = false;

	public VipOption Option
	{
		get { return option; }
	}

	/// <summary>
	/// Takes the boxer's option for the round and rolls whether it comes into play. A null option
	/// (no VIP equipped) never does.
	/// </summary>
	public void Init(VipOption vipOption)
	{
		option = vipOption;
		activated = false;

		if (option == null || option.abilityType == abilityType.None || option.value <= 0f)
		{
			return;
		}

		activated = UnityEngine.Random.Range(0f, 100f) < option.triggerRate;
	}

	public void Reset()
	{
		option = null;
		activated = false;
	}

	public bool IsActivated(abilityType type)
	{
		return activated && option != null && option.abilityType == type;
	}

	/// <summary>
	/// The multiplier of the ability: 1 + raise / 100 while the option is in play for it, else 1.
	/// </summary>
	public float CalcValue(abilityType type)
	{
		if (IsActivated(type) == false)
		{
			return 1.0f;
		}

		return 1.0f + option.value / 100f;
	}

	/// <summary>
	/// The effect shown on the boxer when the ability comes into play (preloaded with the fight).
	/// </summary>
	public static string GetEffectName(abilityType type)
	{
		if (type == abilityType.None)
		{
			return null;
		}

		return string.Format("Effects/VIP/VIP_{0}", type);
	}
}
