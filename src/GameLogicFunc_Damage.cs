/*
 * Turns an attack outcome into DP and HP damage. CalcDamage adds up base, combo and skill damage,
 * multiplies it by four scalar rates (passive skill, miscellaneous, defense, critical), and then
 * by per-channel DP/HP rates from the attack, the target's groggy state and blocking. DamageData
 * carries the two channels along with the last skill ability that added a bonus. The Option class
 * converts raw gear option values into clamped rates and amounts for rage gain, guard damage,
 * clinch healing and skill appearance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evdebex;
using Marlboro.Constants;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.Xml;
using UnityEngine;

public static partial class GameLogicFunc
{
	#region Damage
	public static class Damage
	{
		/// <summary>
		/// Holds damage or a multiplier for the DP and HP channels side by side, so one chain of
		/// rate multiplications can treat the two channels differently.
		/// </summary>
		public struct DamageData
		{
			public float dp;
			public float hp;
			public SkillAbilityType ability;
			
			public DamageData(float value)
			{
				this.dp = value;
				this.hp = value;
				this.ability = SkillAbilityType.Empty;
			}
			
			public DamageData(float dp, float hp)
			{
				this.dp = dp;
				this.hp = hp;
				this.ability = SkillAbilityType.Empty;
			}
			
			public DamageData(float dp, float hp, SkillAbilityType ability)
			{
				this.dp = dp;
				this.hp = hp;
				this.ability = ability;
			}
			
			/// <summary>
			/// Both operators build a new value through the default constructor, so the ability
			/// field of the result is left at its default rather than copied from either operand.
			/// </summary>
			public static DamageData operator +(DamageData a, DamageData b)
			{
				return new DamageData { dp = a.dp + b.dp, hp = a.hp + b.hp };
			}

			public static DamageData operator *(DamageData a, DamageData b)
			{
				return new DamageData { dp = a.dp * b.dp, hp = a.hp * b.hp };
			}
		}

		static HashSet<AttackResultType> BlockTypes = new HashSet<AttackResultType>()
		{
			AttackResultType.Block, AttackResultType.PerfectBlock, AttackResultType.BlockBreak
		};

		/// <summary>
		/// Only these outcomes deal damage. Miss, Clinch, MegaPunch, MegaArmor and SuperArmor all
		/// return zero from CalcDamage.
		/// </summary>
		static HashSet<AttackResultType> DamageHandleTypes = new HashSet<AttackResultType>()
		{
			AttackResultType.Hit,
			AttackResultType.Damaged,
			AttackResultType.Block,
			AttackResultType.BlockBreak,
			AttackResultType.PerfectBlock
		};

		static GearOptionType[] optionsDefDecrease = new GearOptionType[]
		{
			GearOptionType.DefDecrease_Jab,
			GearOptionType.DefDecrease_Hook,
			GearOptionType.DefDecrease_Uppercut,
		};

		/// <summary>
		/// Example: base 100, combo 10 and skill 0 give 110. Rates 1.2 × 1 × 0.9 × 1.5 give 1.62.
		/// On a jab blocked with an attack DP rate of 1, the DP is 110 × 1.62 × 1 × 0.5 ≈ 89.1.
		/// </summary>
		public static DamageData CalcDamage(Character hitter, Character target, AttackResultType result, bool critical)
		{
			DamageData ret = new DamageData(0.0f);
			if (DamageHandleTypes.Contains(result))
			{
				float baseDamage = CalcBaseDamage(hitter, target);
				float comboDamage = CalcComboDamage(hitter, target);
				float skillDamage = CalcSkillDamage(hitter, target, out ret.ability);

				float actualDamageValue = baseDamage + comboDamage + skillDamage;

				// A zero sum or a zero product of the rates skips all further work, and the result
				// stays at the zeros it started with.
				if (actualDamageValue != 0.0f)
				{
					float rateSkillPassive = CalcRateSkillPassive(hitter, target);
					float rateEtc = CalcRateEtc(hitter, target);
					float rateDefense = CalcRateDefense(hitter, target);
					float rateCritical = CalcRateCritical(hitter, target, critical);
					float rateAll = rateSkillPassive * rateEtc * rateDefense * rateCritical;

					if (rateAll != 0.0f)
					{
						DamageData rateBase = CalcRateBase(hitter, target);
						rateBase *= CalcRateGroggy(hitter, target); 
						rateBase *= CalcRateBlock(hitter, target, result);
						ret.dp = actualDamageValue * rateAll * rateBase.dp; 
						ret.hp = actualDamageValue * rateAll * rateBase.hp; 
					}

				}
                // Photo-match mode raises both channels by PhotoMatchDmgBuff percent: 20 makes
                // 1.2×. The boost applies after the rates, to the final values.
                if(MonoSingleton<GameManager>.instance.curGameMode is PhotoMatchFightMode)
                {
                    ret.dp *= (MonoSingleton<Constants>.instance.PhotoMatchDmgBuff + 100f) / 100f; 
                    ret.hp *= (MonoSingleton<Constants>.instance.PhotoMatchDmgBuff + 100f) / 100f;
                }
			}
			return ret;
		}

		#region Damage Partial (CalcBaseDamage, CalcComboDamage, CalcSkillDamage)

		static float CalcBaseDamage(Character hitter, Character target)
		{
			float attackDamage = hitter.stats.GetAttackDamage(hitter.curAttack.type);
			return attackDamage;
		}

		#region Combo

		/// <summary>
		/// Combo damage is the flat sum of the side-switch bonus, the combo-count bonus, the
		/// passive advantage bonus and the stance synergy bonus.
		/// </summary>
		static float CalcComboDamage(Character hitter, Character target)
		{
			// 각도(순방향 역방향 보너스)
			float di_damage = GetComboDamageBySide(hitter, target);
			// 펀치 횟수에 따른 추가 공격력, 순방향 역방향 포함
			float cnt_damage = GetComboDamageByCount(hitter, target);
			// 스킬 패시브 상성 공격
			float ad_damage = GetSkillAdvantageDamage(hitter, target);
			// 스킬 영웅 스턴스 공격
			float synergy_damage = GetDamageSkillSynergy(hitter, target);
			
			float result = di_damage + cnt_damage + ad_damage + synergy_damage;
			return result;
		}
		
		static bool CheckComboByCount(Character hitter, Character target)
		{
			// The count bonus starts once the hitter's combo count reaches the table threshold for
			// the punch type.
			return hitter.comboCount >= GameLogicFunc.GetComboDamageCount(hitter.curAttack.type);
		}
		
		static float CalcComboDamageByCount(Character hitter, Character target)
		{
			return Mathf.Max(0.0f, hitter.stats.GetOptionValue(GearOptionType.ComboAtkUp, (int)hitter.curAttack.type));
		}
		
		static float GetComboDamageByCount(Character hitter, Character target)
		{
			float di_damage_cnt = 0.0f;
			if (CheckComboByCount(hitter, target))
			{
				di_damage_cnt = CalcComboDamageByCount(hitter, target);
			}
			return di_damage_cnt;
		}

		//중복 확인 시, 순방향, 역방향 콤보 체크
		static bool CheckComboBySide(Character hitter, Character target)
		{
			// A side bonus needs a combo already running, a previous attack of the same punch
			// type, and that attack thrown from the other side, for example a left jab followed by
			// a right jab.
			bool di_damage_order1 = hitter.comboCount > 0;

			if (!di_damage_order1)
				return false;

			//순차, 역순차 콤보 체크
			AttackAttribute prev = hitter.prevAttack;
			AttackAttribute current = hitter.curAttack;

			if (prev == null || current == null)
				return false;

			bool di_damage_order2 = prev.type == current.type;

			if (!di_damage_order2)
				return false;

			bool di_damage_order3 = prev.side != current.side;

			if (!di_damage_order3)
				return false;

			return true;
		}
		
		static float CalcComboDamageBySide(Character hitter, Character target)
		{
			GearOptionType optType = GearOptionType.DemageRateOpposite_Jab;
			switch (hitter.curAttack.type)
			{
				case AttackType.Jab:		optType = GearOptionType.DemageRateOpposite_Jab;  break;
				case AttackType.Hook:		optType = GearOptionType.DemageRateOpposite_Hook; break;
				case AttackType.Uppercut:	optType = GearOptionType.DemageRateOpposite_Attercut; break;
			}
			return hitter.stats.GetSpecialExtraLevel(optType);
		}

		/// <summary>
		/// The bonus is the hitter's gear level for that punch type's opposite-side option, added
		/// as a flat value.
		/// </summary>
		static float GetComboDamageBySide(Character hitter, Character target)
		{
			float di_damage_order = 0.0f;
			if (CheckComboBySide(hitter, target))
			{
				di_damage_order = CalcComboDamageBySide(hitter, target);
			}
			return di_damage_order;
		}

		static float GetSkillAdvantageDamage(Character hitter, Character target)
		{
			float skillAdvantage = 0.0f;
			if (hitter.skillSystem.activeAdvantage)
			{
				skillAdvantage = CalcRateSkillAdvantage(hitter, target); // 스킬 패시브 상성 공격력 추가
			}
			return skillAdvantage;
		}

		/// <summary>
		/// Gear synergy with the hitter's stance skill is cut by the target's matching resistance
		/// as a percentage, and never drops below 0. Example: 50 synergy against 20 resistance
		/// gives 40.
		/// </summary>
		static float GetDamageSkillSynergy(Character hitter, Character target)
		{
			if (hitter.skillSystem.stanceSkill == null)
				return 0;

			float damageGearSkillSynergy = CalcDamageGearSkillSynergy(hitter);
			float rateGearSkillSynergyReduce = CalcRateGearSkillSynergyReduce(hitter, target);
			return Mathf.Max(0, damageGearSkillSynergy * (1.0f - rateGearSkillSynergyReduce));
		}

		/// <summary>
		/// Adds synergy for all attack types to synergy for the current punch type. The true flag
		/// reads the attacking side, and CalcRateGearSkillSynergyReduce passes false for the
		/// target's resistance side.
		/// </summary>
		static float CalcDamageGearSkillSynergy(Character hitter)
		{
			float damageDurability = 0;

			// check hitter equipment has the counter type
			damageDurability += hitter.stats.GetStanceSkillSynergy(true, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, SkillAttackType.All);
			damageDurability += hitter.stats.GetStanceSkillSynergy(true, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, (SkillAttackType)hitter.curAttack.type);

			return damageDurability;
		}

		static float CalcRateGearSkillSynergyReduce(Character hitter, Character target)
		{
			float rateDurability = 0f;				// 장비에 적용되는 영웅 스턴스에 의한 감소 비율

			rateDurability += target.stats.GetStanceSkillSynergy(false, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, SkillAttackType.All);
			rateDurability += target.stats.GetStanceSkillSynergy(false, hitter.skillSystem.stanceSkill.data.Skill_SpecialCharacter, (SkillAttackType)hitter.curAttack.type);

			return rateDurability * 0.01f;
		}

		/// <summary>
		/// Returns zero and an Empty ability when no skill is executing. Otherwise it adds the
		/// skill's flat advantage, the situational bonuses and the passive synergy.
		/// </summary>
		static float CalcSkillDamage(Character hitter, Character target, out SkillAbilityType ability)
		{
			ability = SkillAbilityType.Empty;

			if (hitter.skillExecuteItem == null)
				return 0.0f;

			float skillBaseDamage = GetSkillBaseDamage(hitter);
			float skillSpecialCharacterDamage = GetSkillSpecialCharacterDamage(hitter, target, out ability);
			float skillSynergyDamage = GetSkillSynergyDamage(hitter, target);
			float skillDamageResult = skillBaseDamage + skillSpecialCharacterDamage + skillSynergyDamage;

			return skillDamageResult;
		}
		
		static float GetSkillBaseDamage(Character hitter)
		{
			float skillDamage = hitter.GetSkillExecuteAbility(SkillAbilityType.SkillAdvantoge);
			return skillDamage;
		}
		
		/// <summary>
		/// Every bonus that applies is added up, but `ability` reports only the last one with a
		/// positive value, in the order counter, stamina burning, groggy target, random bonus.
		/// </summary>
		static float GetSkillSpecialCharacterDamage(Character hitter, Character target, out SkillAbilityType ability)
		{
			float ret = 0.0f;
			ability = SkillAbilityType.Empty;
			
			if (GameLogicFunc.CheckCounter(hitter, target))
			{
				float value = hitter.GetSkillExecuteAbility(SkillAbilityType.CounterAtkUp);
				if (value > 0)
					ability = SkillAbilityType.CounterAtkUp;
				ret += value;
			}
			
			if (GameLogicFunc.CheckStaminaBurning(hitter, target))
			{
				float value = hitter.GetSkillExecuteAbility(SkillAbilityType.SkillGaugeAtkBuff);
				if (value > 0)
					ability = SkillAbilityType.SkillGaugeAtkBuff;
				ret += value;
			}
			
			if (target.isGroggy)
			{
				float value = hitter.GetSkillExecuteAbility(SkillAbilityType.DownAtkBonus);
				if (value > 0)
					ability = SkillAbilityType.DownAtkBonus;
				ret += value;
			}
			
			float randomBonusMax = hitter.GetSkillExecuteAbility(SkillAbilityType.CompMomentBonusAtk);
			
			if (randomBonusMax > 0.0f)
			{
				// 기본 콤보
				float randomBonus = UnityEngine.Random.Range(0.0f, randomBonusMax);
				if (randomBonus > 0)
					ability = SkillAbilityType.CompMomentBonusAtk;
				ret += randomBonus;
			}
			
			return ret;
		}
		
		static float GetSkillSynergyDamage(Character hitter, Character target)
		{
			float syngeryDamage = 0.0f;
			// Applies only while synergy is active. The HitAtkByDamage passive is scaled by the
			// punch's entry in DamageRateByHook.
			if (hitter.skillSystem.activeSynergy)
			{
				float synergy = hitter.GetPassiveSkillExecuteAbility(SkillAbilityType.HitAtkByDamage);
				float rate = GameLogicFunc.GetDamageRateByHook(hitter.curAttack.type);
				syngeryDamage = synergy * rate;
			}
			
			return syngeryDamage;
		}

		#endregion

		static float CalcRateSkillPassive(Character hitter, Character target)
		{
			float skillRate = 0.0f;
			// Indexes the three-entry ability arrays without a range check, so the current attack
			// must be a jab, hook or uppercut.
			int type = (int)hitter.curAttack.type - 1;
			if (hitter.isRage)
				skillRate += hitter.GetBuffAbilityValue(SkillAbilityType.BuffAbilityByRage, _abilities_rage[type]);

			skillRate += hitter.GetPassiveSkillExecuteAbility(_abilities_shock[type]);
			skillRate += hitter.GetPassiveSkillExecuteAbility(_abilities_guard[type]);
			skillRate += hitter.GetPassiveSkillExecuteAbility(_abilities_weaving[type]);

			float rateSkillPassive = MathfX.ValueToRate(skillRate);
			return rateSkillPassive;
		}

		/// <summary>
		/// Passive attack-up scaled by the punch-type multiplier. The same activeAdvantage check is
		/// also made by its only caller here, GetSkillAdvantageDamage.
		/// </summary>
		static float CalcRateSkillAdvantage(Character hitter, Character target)
		{
			float damage = 0.0f;
			if (hitter.skillSystem.activeAdvantage)
			{
				float bonus = GameLogicFunc.GetDamageRateByHook(hitter.curAttack.type);
				float attackUp = hitter.GetPassiveSkillExecuteAbility(SkillAbilityType.AtkUp);
				damage = (attackUp * bonus);
			}
			return damage;
		}
		
		// 가드 데미지 감소율
		static float CalcRateDefense(Character hitter, Character target)
		{
			// The rate is 1 − ((r+1)/(r+1)^k − 1) × clamp01(1 − ignore%), with r the target's
			// resist level. A resist of 0 always gives 1. With k 0.5, r 3 and 20 ignore: (4/2 − 1)
			// × 0.8 = 0.8, so the rate is 0.2.
			float rateEnforceArmor = 1.0f;
			AttackAttribute attack = hitter.curAttack;
			int type = (int)attack.type - 1;
			float increaseEnforceArmorRate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DAMAGE_ENFORCE_ARMOUR_RATE]; // 방어력 공식 불변지수
			float blockResistRate = target.stats.GetResistLevel(attack.type);

			// Ignore comes from the general BlockIgnore option plus the per-punch DefDecrease
			// option. 100 or more cancels the defense term completely.
			float guardibililty = hitter.stats.GetSpecialExtraLevel(GearOptionType.BlockIgnore);
			guardibililty += hitter.stats.GetSpecialExtraLevel(optionsDefDecrease[type]);

			rateEnforceArmor = 1.0f - (((blockResistRate + 1f) / Mathf.Pow(blockResistRate + 1, increaseEnforceArmorRate) - 1)		  // 가드 데미지 감소율
										 * Mathf.Clamp01(1.0f - guardibililty * 0.01f));									 // 가드 감소율 지정량 : guardibililty

			return rateEnforceArmor;
		}
		
		/// <summary>
		/// Multiplies together the costume DP option, the VIP power-up (only when activated), the
		/// hitter's stamina penalty, and, while the target evades, the weaving-interruption bonus.
		/// </summary>
		static float CalcRateEtc(Character hitter, Character target)
		{
			float result = 1.0f;
			
			if (hitter.costumeOption.IsExist(CostumeItemOption.AvatarOption_DP))
			{
				float opt = hitter.costumeOption.GetEquipCostumeOptionValue(CostumeItemOption.AvatarOption_DP);
				result *= opt;
			}
			
			if (hitter.CheckVIPOptionActivated(VIPOptionSystem.abilityType.powerUp))
			{
				float vipPowerUp = hitter.CalcVIPAbilityValue(VIPOptionSystem.abilityType.powerUp);
				result *= vipPowerUp;
			}
			
			float damagePenaltyByStamina = hitter.staminaPenalty; //스태미나에 의한 데미지 감소율
			result *= damagePenaltyByStamina;

			if (target.CheckState(BoxerState.Evade))
			{
				float weaving = CalcRateWeavingInterruption(hitter, target);
				result *= weaving;
			}
			
			return result;
		}
		
		/// <summary>
		/// The attack's own DP and HP multipliers start the per-channel rate chain that groggy and
		/// block then scale.
		/// </summary>
		static DamageData CalcRateBase(Character hitter, Character target)
		{
			AttackAttribute an = hitter.curAttack;
			return new DamageData(an.damageDP, an.damageHP);
		}
		
		static float CalcRateWeavingInterruption(Character hitter, Character target)
		{
			float skillAppear = hitter.stats.GetOptionValue(GearOptionType.MySkillAppear, (int)hitter.curAttack.type);

			// The option is read in thousandths: 150 gives 1.15×.
			float reVal = 1.0f + skillAppear * 0.001f;

			return reVal;
		}

		/// <summary>
		/// A groggy target takes no HP damage at all, because the HP rate becomes 0. Its DP rate is
		/// the per-punch groggy penalty times the down-attack gear bonus.
		/// </summary>
		static DamageData CalcRateGroggy(Character hitter, Character target)
		{
			DamageData ret = new DamageData(1.0f);
			if (target.isGroggy)
			{
				float result = 1.0f;
				result *= CalcRateGroggyPanelty(hitter, target); //그로기 수정
				result *= CalcRateGroggyIncrease(hitter, target); //다운 공격력 수정

				ret.dp = result;
				ret.hp = 0.0f;
			}
			return ret;
		}
		
		static float CalcRateGroggyPanelty(Character hitter, Character target)
		{
			switch (hitter.curAttack.type)
			{
				case AttackType.Jab:		return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.JAB_GROGGY_DEC_RATE);
				case AttackType.Hook:		return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HOOK_GROGGY_DEC_RATE);
				case AttackType.Uppercut:	return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.UPPERCUT_GROGGY_DEC_RATE);
			}
			return 1.0f;
		}
		
		static float CalcRateGroggyIncrease(Character hitter, Character target)
		{
			// 기본값(Type == 0) | 그 외 기본값(타입별 적용)
			float resultFallDamage = hitter.stats.GetOptionValue(GearOptionType.ExtraDownDemage, 0);
			resultFallDamage += hitter.stats.GetOptionValue(GearOptionType.ExtraDownDemage, (int)hitter.curAttack.type);

			return MathfX.ValueToRate(resultFallDamage);
		}
		
		static float CalcRateCritical(Character hitter, Character target, bool critical)
		{
			float rate = 1.0f;
			if (critical)
				rate = 1.5f;
			return rate;
		}
		
		/// <summary>
		/// On any kind of block, HP damage drops to 33%. DP damage is halved for jabs and kept for
		/// hooks and uppercuts. The target's guard option then cuts the DP rate by option/1000: 200
		/// turns a jab's 0.5 into 0.3.
		/// </summary>
		static DamageData CalcRateBlock(Character hitter, Character target, AttackResultType result)
		{
			DamageData ret = new DamageData(1.0f);
			
			if (CheckBlock(result))
			{
				ret.hp = 0.33f; // 가드 상태시 기본값 33%, 변동가능 수치
				switch (hitter.curAttack.type)
				{
					case AttackType.Jab:		ret.dp = 0.5f; break;
					case AttackType.Hook:		ret.dp = 1.0f; break;
					case AttackType.Uppercut:	ret.dp = 1.0f; break;
				}

				float guardOption = target.stats.GetOptionValue(GearOptionType.MyBlockCntRateIgnore, (int)hitter.curAttack.type);
				if (guardOption > 0)
				{
					float guardDamage = GameLogicFunc.Option.CalcGuardDamageReduce(guardOption); //가드 옵션 기식합 값 *0.001
					ret.dp = Mathf.Clamp01(ret.dp - guardDamage);
				}
			}
			return ret;
		}
		
		static bool CheckBlock(AttackResultType result)
		{
			return BlockTypes.Contains(result);
		}

		/// <summary>
		/// 대미지를 정수로 올림 처리 후 순수 대미지 량을 출력한다.
		/// </summary>
		/// <param name="dp">피격자  DP</param>
		/// <param name="damage">명중 대미지</param>
		public static int CalcDisplayDamage(float dp, float damage)
		{
			// Shows how far the damage moved the rounded-up value. Example: dp 10.2 and damage 3.5
			// give ceil 14 − ceil 11 = 3. Negative damage shows as 0.
			int ceilDP = Mathf.CeilToInt(dp);
			int ceilSum = Mathf.CeilToInt(dp + damage);
			return Mathf.Max(0, ceilSum - ceilDP);
		}

		#endregion
	}
	#endregion

	#region Option
	public static class Option
	{
		#region Rage Increase
		/// <summary>
		/// The option value times the GUARD_MEDATER constant, clamped to 0–1.
		/// </summary>
		public static float CalcRageIncreaseOnGuard(int optionValue)
		{
			float constant = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GUARD_MEDATER);
			return Mathf.Clamp01(optionValue * constant);
		}

		/// <summary>
		/// Read in thousandths: 300 gives 0.3, and anything from 1000 up is capped at 1.
		/// </summary>
		public static float CalcRageIncreaseOnEvadeMegaPunch(int optionValue)
		{
			return Mathf.Clamp01(optionValue * 0.001f);
		}
		#endregion

		#region Damage Recovery
		/// <summary>
		/// Heals a share of max HP equal to the ClenchDamageHeal gear level in thousandths: level
		/// 50 on 2000 max HP heals 100.
		/// </summary>
		public static float CalcDamageRecoveryOnClinch(Character target)
		{
			int clinchAttackHp = target.stats.GetSpecialExtraLevel(GearOptionType.ClenchDamageHeal);
			return target.maxHP * Mathf.Clamp01(clinchAttackHp * 0.001f);
		}
		#endregion

		#region Block
		public static float CalcGuardDamageReduce(float optionValue)
		{
			//가드 퍼포먼스 - 가드 데미지 감소
			return Mathf.Max(0.0f, optionValue * 0.001f);
		}
		#endregion

		#region Skill Appear Chance
		/// <summary>
		/// Returns 0 for a missing target or stats. Otherwise the MyAddOption value for that skill
		/// attack type is read in thousandths.
		/// </summary>
		public static float CalcSkillAppearChance(Character target, SkillAttackType type)
		{
			if (target == null || target.stats == null)
				return 0.0f;

			return target.stats.GetOptionValue(GearOptionType.MyAddOption, (int)type) * 0.001f;
		}
		#endregion
	}
	#endregion
}
