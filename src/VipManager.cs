/*
 * The player's VIPs (sponsors): which VIPs the player holds, which of their grades are unlocked and
 * which VIP is equipped (VIP_INFO_LIST, from the game data), and the VIP of the opponent of the fight
 * (SetEnemyVipInfo, from the opponent's data). A VIP raises one ability in fights by the sum of the
 * options of its unlocked grades; the raise comes into play with the trigger rate (VIP_BASE_RATE, plus
 * the sponsor staff's bonus while that staff is active); VIPOptionSystem applies it in the fight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity.LitJson;
using Marlboro.Constants;
using Marlboro.GearSet;
using Marlboro.Shop;
using Marlboro.Vip;
using Marlboro.Xml;

public class VipManager : MonoSingleton<VipManager>
{
	private const string VipInfoListKey = "VIP_INFO_LIST";

	/// <summary>
	/// The effect shown on a boxer whose VIP ability comes into play, by the ability.
	/// </summary>
	private const string EffectNameFormat = "Effects/VIP/VIP_{0}";

	private List<VipInfo> vipList = new List<VipInfo>();

	private VipInfo enemyVipInfo = null;

	public List<VipInfo> VipList
	{
		get { return vipList; }
	}

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void Init(Intent it)
	{
		vipList = new List<VipInfo>();
		enemyVipInfo = null;

		if (it != null && it.Contains(VipInfoListKey))
		{
			JsonData list = it[VipInfoListKey] as JsonData;
			if (list != null)
			{
				Refresh(list.ParseArray<VipInfo>());
			}
		}
	}

	public override void OnReset()
	{
		vipList = new List<VipInfo>();
		enemyVipInfo = null;
	}

	/// <summary>
	/// Takes the VIP list of an answer (Vip/RequestAchieveVip, Vip/RequestEquipVip): it replaces the
	/// kept one.
	/// </summary>
	public void Refresh(List<VipInfo> list)
	{
		if (list == null)
		{
			return;
		}

		vipList = new List<VipInfo>(list);
	}

	public VipInfo GetVipInfo(int vipId)
	{
		return vipList.Find(info => info.Vip_ID == vipId);
	}

	/// <summary>
	/// The VIP the player has equipped; null when none is.
	/// </summary>
	public VipInfo GetCurrentEquip()
	{
		return vipList.Find(info => info.IsEquip);
	}

	/// <summary>
	/// How many grades of the VIP the player has unlocked; 0 for a VIP the player doesn't hold.
	/// </summary>
	public int GetVipLevel(int vipId)
	{
		return GetVipLevel(GetVipInfo(vipId));
	}

	/// <summary>
	/// The raise in percent the VIP gives: the options of its unlocked grades summed.
	/// </summary>
	public float GetTotalChance(VipInfo vipInfo)
	{
		if (vipInfo == null || vipInfo.data == null)
		{
			return 0f;
		}

		float total = 0f;
		foreach (VipGradeType grade in GetGrades())
		{
			if (vipInfo.IsUnlock(grade) == false)
			{
				continue;
			}

			VipOptionData option = vipInfo.data.GetOptionData(grade);
			if (option != null)
			{
				total += option.value;
			}
		}
		return total;
	}

	public void SetEnemyVipInfo(VipInfo vipInfo)
	{
		enemyVipInfo = vipInfo;
	}

	/// <summary>
	/// The VIP option the player (or the opponent) takes into the fight: the ability the equipped VIP
	/// raises, the chance it comes into play (the trigger rate), the factor it gives (1 + the raise of
	/// the unlocked grades / 100) and how long it lasts (the longest of the unlocked grades'); null
	/// without a VIP.
	/// </summary>
	public VipOption GetVipOption(bool isPlayer)
	{
		VipInfo vipInfo = isPlayer ? GetCurrentEquip() : enemyVipInfo;
		if (vipInfo == null || vipInfo.data == null)
		{
			return null;
		}

		float raise = GetTotalChance(vipInfo);
		if (raise <= 0f)
		{
			return null;
		}

		float duration = 0f;
		foreach (VipGradeType grade in GetGrades())
		{
			VipOptionData optionData = vipInfo.IsUnlock(grade) ? vipInfo.data.GetOptionData(grade) : null;
			if (optionData != null && optionData.duration > duration)
			{
				duration = optionData.duration;
			}
		}

		VipOption option = new VipOption();
		option.Set(vipInfo.data.abilityType, GetTriggerRate(isPlayer), 1f + raise / 100f, duration);
		return option;
	}

	/// <summary>
	/// Adds the effect of the boxer's VIP ability to what the fight preloads.
	/// </summary>
	public void Compile(GameObject owner, PreloadData data)
	{
		if (owner == null || data == null)
		{
			return;
		}

		bool isPlayer = GameManager.player != null && GameManager.player.gameObject == owner;
		VipInfo vipInfo = isPlayer ? GetCurrentEquip() : enemyVipInfo;
		if (vipInfo == null || vipInfo.data == null || GetTotalChance(vipInfo) <= 0f)
		{
			return;
		}

		data.AddEffect(string.Format(EffectNameFormat, vipInfo.data.abilityType));
	}

	/// <summary>
	/// The chance in percent that a VIP option comes into play for a round: the base rate, plus the
	/// sponsor staff's bonus while the boxer's sponsor staff is active.
	/// </summary>
	public float GetTriggerRate(bool isPlayer)
	{
		float rate = (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.VIP_BASE_RATE);

		bool sponsorActive = isPlayer
			? StaffManager.instance.IsPlayerStaffOfTypeActive(StaffOptionType.ONAIR_SPONSER)
			: StaffManager.instance.IsEnemyStaffOfTypeActive(StaffOptionType.ONAIR_SPONSER);
		if (sponsorActive)
		{
			rate += Constants.instance.StaffSponsorActiveEasyValue;
		}
		return rate;
	}

	private int GetVipLevel(VipInfo vipInfo)
	{
		if (vipInfo == null)
		{
			return 0;
		}

		int level = 0;
		foreach (VipGradeType grade in GetGrades())
		{
			if (vipInfo.IsUnlock(grade))
			{
				++level;
			}
		}
		return level;
	}

	/// <summary>
	/// The grades a VIP can unlock, lowest first.
	/// </summary>
	private static IEnumerable<VipGradeType> GetGrades()
	{
		foreach (VipGradeType grade in Enum.GetValues(typeof(VipGradeType)))
		{
			if (grade != VipGradeType.VIP_GRADE_NONE)
			{
				yield return grade;
			}
		}
	}
}
