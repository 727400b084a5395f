/*
 * Reads stamina costs and recovery amounts for one boxer from the constants table. Command costs
 * cover jabs, hooks, uppercuts and evades, and result costs cover misses and blocks; both pass
 * through ApplyCostumeOption, which scales a positive cost by the equipped costume's option value.
 * Recovery is granted only for a landed punch, or for a damaged result when the hitter's attack
 * was a jab. The three table values held in fields are read once when the object is built.
 */
using Marlboro.Constants;
using Evdebex.Skill;
using Marlboro.Xml;
using Marlboro.Security;
using UnityEngine;
using Marlboro.GameItem;

public class StaminaData
{
	public StaminaData(Character target)
	{
		this.target = target;
	}

	public float recoveryValue
	{
		get { return _recoveryValue; }
		private set { _recoveryValue = value; }
	}

	public float activeTimeData
	{
		get { return _activeTimeData; }
		private set { _activeTimeData = value; }
	}

	public float penaltyAttack
	{
		get { return _penaltyAttack; }
		private set { _penaltyAttack = value; }
	}

	public void ResetActiveTimeData()
	{
		activeTimeDelta = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaRecoveryEffectTime];
	}

	public float GetStaminaConsumeValue(CommandID command)
	{
		if(command == CommandID.InvalidCommand)
		{
			return 0.0f;
		}

		float value = 0.0f;

		// Commands other than the four left and right pairs cost nothing.
		switch(command)
		{
			case CommandID.Jab_L:
			case CommandID.Jab_R:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_REDUCTION_RATE_OF_JAB];
				break;
			case CommandID.Hook_L:
			case CommandID.Hook_R:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_REDUCTION_RATE_OF_HOOK];
				break;
			case CommandID.Uppercut_L:
			case CommandID.Uppercut_R:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_REDUCTION_RATE_OF_UPPERCUT];
				break;
			case CommandID.Evade_L:
			case CommandID.Evade_R:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_REDUCTION_RATE_OF_EVADE];
				break;
			default:
				value = 0.0f;
				break;
		}
		// A jab cost of 2 with an option value of 0.5 becomes 1.
		ApplyCostumeOption(ref value);

		return value;
	}

	public float GetStaminaConsumeValue(AttackResult result)
	{
		if(result.type == AttackResultType.Invalid)
		{
			return 0;
		}

		float value = 0;

		switch(result.type)
		{
			case AttackResultType.Miss:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_REDUCTION_RATE_OF_MISS];
				break;
			case AttackResultType.Block:
			case AttackResultType.PerfectBlock:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_REDUCTION_RATE_OF_BLOCK];
				break;
			default:
				value = 0.0f;
				break;
		}
		ApplyCostumeOption(ref value);

		return value;
	}

	public float GetStaminaRecoveryValue(AttackResult result)
	{
		if(result.type == AttackResultType.Invalid)
		{
			return 0.0f;
		}

		// The attack type comes from the hitter's current attack, not from the result.
		var attackType = AttackType.Invalid;
		if(result.hitter.curAttack != null)
		{
			attackType = result.hitter.curAttack.type;
		}

		// A landed punch of any type counts, but a Damaged result counts only for jabs.
		bool recovery = result.isHit || (result.isDamaged && attackType == AttackType.Jab);
		if(!recovery)
		{
			return 0.0f;
		}

		float value = 0.0f;
		switch(attackType)
		{
			case AttackType.Jab:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_RECOVERY_RATE_OF_JAB];
				break;
			case AttackType.Hook:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_RECOVERY_RATE_OF_HOOK];
				break;
			case AttackType.Uppercut:
				value = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ST_RECOVERY_RATE_OF_UPPERCUT];
				break;
			default:
				// A hit whose hitter has no current attack, or whose attack type is not listed,
				// throws instead of returning 0.
				throw new System.NotSupportedException("invalid attack type");
		}
		return value;
	}

	private void ApplyCostumeOption(ref float consumeData)
	{
		// A zero or negative cost is left as it is.
		if (consumeData <= 0.0f)
		{
			return;
		}

		var optionValue = target.GetEquipCostumeOptionValue(CostumeItemOption.ST_DEC_RATE_WITH_READY);
		// An option value of 0 or less leaves the cost unchanged; values below 1 lower it and
		// values above 1 raise it.
		if (optionValue > 0.0f)
		{
			consumeData *= optionValue;
		}
	}

	private Character target;
	
	/// <summary>
	/// Set to the recovery effect time by ResetActiveTimeData.
	/// </summary>
	public float activeTimeDelta;
	
	/// <summary>
	/// These initializers read the table once at construction, and the private setters are not
	/// called in this class.
	/// </summary>
	private ev_float _recoveryValue = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaRecoveryStandard];
	private ev_float _activeTimeData = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaRecoveryEffectTime];
	private ev_float _penaltyAttack = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaPenaltyReductionRateOfAttack];
}
