/*
 * Holds the player's and the current opponent's staff records, each keyed by option type, and
 * answers whether each staff is active, in its bonus time after expiry, or unlocked. Server
 * purchase, ad and info requests all report to OnRequestStaffInfo, which rebuilds the player map,
 * stores the commission points and raises onStaffInfoRefresh. For break time,
 * ResetBreakTimeSelectionData clears the once-per-reset flags, picks a ring girl for each side
 * from the active staff and swaps the scene's ring girl. SelectBreakTimeSelection then draws the
 * opponent's free effects at random, and GetSelectedRinggirl resolves which ring girl fits a
 * requested effect. Checked flags are kept per staff id in local storage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro.MatchBot;
using Marlboro.Xml;
using Champion.Game;
using Marlboro.Shop;

public class StaffManager : MonoSingleton<StaffManager>
{
	public delegate void OnStaffInfoRefresh(bool isUnlock);

	/// <summary>
	/// Formatted with a staff id, so id 12 gives the key "CheckedStaff/12".
	/// </summary>
	private const string IS_STAFF_CHECKED_KEY = "CheckedStaff/{0}";

	private FilteredRandomChance _random;
	/// <summary>
	/// Created on first use and reused for every random draw in this class.
	/// </summary>
	private FilteredRandomChance random
	{
		get
		{
			if (_random == null)
				_random = new FilteredRandomChance();

			return _random;
		}
	}

	private Dictionary<StaffOptionType, StaffInfo> playerStaffInfos = new Dictionary<StaffOptionType, StaffInfo>();
	private Dictionary<StaffOptionType, StaffInfo> enemyStaffInfos = new Dictionary<StaffOptionType, StaffInfo>();
	/// <summary>
	/// Set when the opponent's free effect fires in SelectBreakTimeSelection, which blocks another
	/// draw until ResetBreakTimeSelectionData; while set, IsEnergybarStaffActive also reports
	/// false.
	/// </summary>
	private bool isEnergybarStaffActivated = false;
	private bool isRageStaffActivated = false;
	private BreakTimeSelectionEnum selectedPlayerRinggirl;
	private BreakTimeSelectionEnum selectedEnemyRinggirl;

	private int commissionPoint = 0;

	public OnStaffInfoRefresh onStaffInfoRefresh;

	public int GetCommisionPoint()
	{
		return commissionPoint;
	}


	public StaffInfo GetPlayerStaffOfType(StaffOptionType type)
	{
		StaffInfo result = null;
		playerStaffInfos.TryGetValue(type, out result);
		return result;
	}

	public bool IsPlayerStaffOfTypeActive(StaffOptionType type)
	{
		StaffInfo staffInfo = GetPlayerStaffOfType(type);
		if (staffInfo == null)
			return false;

		// Active means the current UTC time is still before the expiry; at the exact expiry moment
		// it is already inactive.
		return CommonUtil.UTCNow < staffInfo.expired_datetime;
	}

	public bool IsPlayerStaffOfTypeUnlocked(StaffOptionType type)
	{
		StaffInfo staffInfo = GetPlayerStaffOfType(type);
		if (staffInfo == null)
			return false;
		return staffInfo.unlock;
	}

	public bool IsPlayerStaffOfTypeBonus(StaffOptionType type)
	{
		return !CommonUtil.IsExpired(GetBonusExpireTimeOfType(type));
	}
	
	/// <summary>
	/// The bonus window starts when the staff expires and lasts BonusTime minutes. For example, an
	/// expiry of 12:00 with BonusTime 30 gives 12:30. DateTime.MinValue is returned when there is
	/// no record, when the staff has not expired yet or when it has no bonus.
	/// </summary>
	public DateTime GetBonusExpireTimeOfType(StaffOptionType type)
	{
		DateTime result = DateTime.MinValue;
		StaffInfo staffInfo = GetPlayerStaffOfType(type);
		if (staffInfo == null)
			return result;

		if (!CommonUtil.IsExpired(staffInfo.expired_datetime))
			return result;

		if (!staffInfo.bonus)
			return result;

		StaffProductItem item = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(staffInfo.id);
		result = staffInfo.expired_datetime + new TimeSpan(0, item.BonusTime, 0);
		return result;
	}

	public bool IsAllStaffUnlocked()
	{
		// An empty staff table counts as all unlocked.
		List<StaffProductItem> items = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffItemList();
		for (int i = 0; i < items.Count; i++)
		{
			if (!IsPlayerStaffOfTypeUnlocked(items[i].StaffOptionType))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns the locked staff with the lowest LinkedId, keeping the first one on ties, or null
	/// when every staff is unlocked.
	/// </summary>
	public StaffProductItem GetNextUnlockStaff()
	{
		List<StaffProductItem> items = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffItemList();
		StaffProductItem result = null;
		int minLinkId = int.MaxValue;
		for (int i = 0; i < items.Count; i++)
		{
			StaffProductItem item = items[i];
			if (minLinkId > item.LinkedId && !IsPlayerStaffOfTypeUnlocked(item.StaffOptionType))
			{
				result = item;
				minLinkId = item.LinkedId;
			}
		}

		return result;
	}


	public bool IsEnemyStaffOfTypeActive(StaffOptionType type)
	{
		StaffInfo staffInfo = null;
		enemyStaffInfos.TryGetValue(type, out staffInfo);
		if (staffInfo == null)
			return false;

		return CommonUtil.UTCNow < staffInfo.expired_datetime;
	}

	public bool IsEnergybarStaffActive()
	{
		if (isEnergybarStaffActivated)
			return false;

		return IsPlayerStaffOfTypeActive(StaffOptionType.KO_HEALTH_RECOVERY);
	}

	public bool IsRageStaffActive()
	{
		if (isRageStaffActivated)
			return false;

		return IsPlayerStaffOfTypeActive(StaffOptionType.HYPER_BOOST);
	}

	public void SetStaffAsChecked(int staffId)
	{
		CommonUtil.SetBool(string.Format(StaffManager.IS_STAFF_CHECKED_KEY, staffId), true);
	}

	public bool IsStaffChecked(int staffId)
	{
		return CommonUtil.GetBool(string.Format(StaffManager.IS_STAFF_CHECKED_KEY, staffId), false);
	}


	/// <summary>
	/// The configured free values are percentages and are scaled to fractions, so 40 becomes 0.4.
	/// The energy bar is tried first; each effect can fire at most once until the flags are reset.
	/// </summary>
	public BreakTimeSelectionEnum SelectBreakTimeSelection()
	{
		if (!isEnergybarStaffActivated && IsEnemyStaffOfTypeActive(StaffOptionType.KO_HEALTH_RECOVERY) &&
			random.Next(Constants.instance.StaffEnergyBarFreeValue * 0.01f))
		{
			isEnergybarStaffActivated = true;
			return BreakTimeSelectionEnum.KoHealthRecovery;
		}
		else if (!isRageStaffActivated && IsEnemyStaffOfTypeActive(StaffOptionType.HYPER_BOOST) &&
			random.Next(Constants.instance.StaffHyperBoostFreeValue * 0.01f))
		{
			isRageStaffActivated = true;
			return BreakTimeSelectionEnum.RageGauseRise;
		}

		return BreakTimeSelectionEnum.None;
	}

	/// <summary>
	/// Must run before each break time: it clears the free-effect flags and re-picks both ring
	/// girls, then shows the player's pick, falling back to the default ring girl when the player
	/// has none.
	/// </summary>
	public void ResetBreakTimeSelectionData()
	{
		isEnergybarStaffActivated = false;
		isRageStaffActivated = false;
		SelectPlayerRinggirl();
		SelectEnemyRinggirl();

		string ringgirlPrefab = GetRinggirlPrefab(selectedPlayerRinggirl);
		if (string.IsNullOrEmpty(ringgirlPrefab))
		{
			RingGirl.RestoreDefaultRinggirl();
		}
		else
		{
			RingGirl.ChangeRinggirl(ringgirlPrefab);
		}
	}

	private void SelectPlayerRinggirl()
	{
		bool isEnergybarActivated = IsPlayerStaffOfTypeActive(StaffOptionType.KO_HEALTH_RECOVERY);
		bool isRageBarActivated = IsPlayerStaffOfTypeActive(StaffOptionType.HYPER_BOOST);

		if (isEnergybarActivated && isRageBarActivated)
		{
			// When both staff are active, one of the two ring girls is chosen by an even random
			// draw.
			if (random.Next(0.5f))
				selectedPlayerRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
			else
				selectedPlayerRinggirl = BreakTimeSelectionEnum.RageGauseRise;
		}
		else if (isEnergybarActivated)
		{
			selectedPlayerRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
		}
		else if (isRageBarActivated)
		{
			selectedPlayerRinggirl = BreakTimeSelectionEnum.RageGauseRise;
		}
		else
		{
			selectedPlayerRinggirl = BreakTimeSelectionEnum.None;
		}
	}

	private void SelectEnemyRinggirl()
	{
		bool isEnergybarActivated = IsEnemyStaffOfTypeActive(StaffOptionType.KO_HEALTH_RECOVERY); 
		bool isRageBarActivated = IsEnemyStaffOfTypeActive(StaffOptionType.HYPER_BOOST);

		if (isEnergybarActivated && isRageBarActivated)
		{
			if (random.Next(0.5f))
				selectedEnemyRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
			else
				selectedEnemyRinggirl = BreakTimeSelectionEnum.RageGauseRise;
		}
		else if (isEnergybarActivated)
		{
			selectedEnemyRinggirl = BreakTimeSelectionEnum.KoHealthRecovery;
		}
		else if (isRageBarActivated)
		{
			selectedEnemyRinggirl = BreakTimeSelectionEnum.RageGauseRise;
		}
		else
		{
			selectedEnemyRinggirl = BreakTimeSelectionEnum.None;
		}
	}

	/// <summary>
	/// Returns the requested effect when that staff is active or its ring girl was picked. It
	/// returns None when the other ring girl was picked. For example, with the player's pick set to
	/// RageGauseRise and KO recovery inactive, a KoHealthRecovery request gives None. Any other
	/// request returns the side's pick.
	/// </summary>
	public BreakTimeSelectionEnum GetSelectedRinggirl(Character target, BreakTimeSelectionEnum selection)
	{
		if (GameManager.IsPlayer(target))
		{
			switch (selection)
			{
				case BreakTimeSelectionEnum.KoHealthRecovery:
					if (selectedPlayerRinggirl == BreakTimeSelectionEnum.KoHealthRecovery || IsPlayerStaffOfTypeActive(StaffOptionType.KO_HEALTH_RECOVERY))
						return BreakTimeSelectionEnum.KoHealthRecovery;
					
					if (selectedPlayerRinggirl == BreakTimeSelectionEnum.RageGauseRise)
						return BreakTimeSelectionEnum.None;

					break;
				case BreakTimeSelectionEnum.RageGauseRise:
					if (selectedPlayerRinggirl == BreakTimeSelectionEnum.RageGauseRise || IsPlayerStaffOfTypeActive(StaffOptionType.HYPER_BOOST))
						return BreakTimeSelectionEnum.RageGauseRise;
					
					if (selectedPlayerRinggirl == BreakTimeSelectionEnum.KoHealthRecovery)
						return BreakTimeSelectionEnum.None;

					break;
			}

			return selectedPlayerRinggirl;
		}
		else
		{
			switch (selection)
			{
				case BreakTimeSelectionEnum.KoHealthRecovery:
					if (selectedEnemyRinggirl == BreakTimeSelectionEnum.KoHealthRecovery || IsEnemyStaffOfTypeActive(StaffOptionType.KO_HEALTH_RECOVERY))
						return BreakTimeSelectionEnum.KoHealthRecovery;
					
					if (selectedEnemyRinggirl == BreakTimeSelectionEnum.RageGauseRise)
						return BreakTimeSelectionEnum.None;
					
					break;
				case BreakTimeSelectionEnum.RageGauseRise:
					if (selectedEnemyRinggirl == BreakTimeSelectionEnum.RageGauseRise || IsEnemyStaffOfTypeActive(StaffOptionType.HYPER_BOOST))
						return BreakTimeSelectionEnum.RageGauseRise;
					
					if (selectedEnemyRinggirl == BreakTimeSelectionEnum.KoHealthRecovery)
						return BreakTimeSelectionEnum.None;

					break;
			}

			return selectedEnemyRinggirl;
		}
	}

	/// <summary>
	/// Among the player's staff whose bonus window is still open, finds the one that closes first
	/// and returns its product data, or null if there is none.
	/// </summary>
	public StaffProductItem GetAlarmTargetStaff()
	{
		StaffProductItem result = null;
		DateTime minExpireDate = DateTime.MaxValue;

		foreach (KeyValuePair<StaffOptionType, StaffInfo> kv in playerStaffInfos)
		{
			DateTime expireDate = GetBonusExpireTimeOfType(kv.Key);

			if (CommonUtil.IsExpired(expireDate))
				continue;

			if (expireDate < minExpireDate)
			{
				minExpireDate = expireDate;
				result = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(kv.Value.id);
			}
		}

		return result;
	}

	/// <summary>
	/// Uses the player's current pick; the other overload first resolves the pick for a given
	/// character and effect.
	/// </summary>
	public string GetRinggirlSuffix()
	{
		return GetRinggirlSuffix(selectedPlayerRinggirl);
	}

	public string GetRinggirlSuffix(Character target, BreakTimeSelectionEnum selection)
	{
		return GetRinggirlSuffix(GetSelectedRinggirl(target, selection));
	}

	public string GetRinggirlPrefab(Character target, BreakTimeSelectionEnum selection)
	{
		return GetRinggirlPrefab(GetSelectedRinggirl(target, selection));
	}

	private string GetRinggirlSuffix(BreakTimeSelectionEnum selectedStaff)
	{
		switch (selectedStaff)
		{
			case BreakTimeSelectionEnum.KoHealthRecovery:
				return "LV07";
			case BreakTimeSelectionEnum.RageGauseRise:
				return "LV06";
			default:
				return string.Empty;
		}
	}

	private string GetRinggirlPrefab(BreakTimeSelectionEnum selectedStaff)
	{
		switch (selectedStaff)
		{
			case BreakTimeSelectionEnum.KoHealthRecovery:
				return "Prefabs/ringgirl_lv07/ringgirl_lv07";
			case BreakTimeSelectionEnum.RageGauseRise:
				return "Prefabs/ringgirl_lv06/ringgirl_lv06";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// The purchase overload and the ad overload both report back to OnRequestStaffInfo.
	/// </summary>
	public void RequestPurchase(int productId, bool isUnlock, bool isCash = false)
	{
		StaffService.RequestStaffPurchase(productId, isUnlock, isCash, OnRequestStaffInfo);
	}

	public void RequestPurchase(int staffId, int adId)
	{
		StaffService.RequestStaffAd(staffId, adId, OnRequestStaffInfo);
	}

	/// <summary>
	/// Rebuilds the opponent's map from the match profile. A missing staff list leaves it empty,
	/// and ids not found in the table are skipped.
	/// </summary>
	public void SetEnemyStaffInfo(MatchUserProfile profile)
	{
		enemyStaffInfos.Clear();
		List<StaffInfo> staffInfos = profile.staffList;
		if (staffInfos == null)
			return;

		for (int i = 0; i < staffInfos.Count; i++)
		{
			StaffInfo info = staffInfos[i];
			StaffProductItem item = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(info.id);
			if (item == null)
				continue;

			// An unexpired opponent staff has its expiry pushed to DateTime.MaxValue, so it stays
			// active for the whole match; this changes the record inside the profile's list too.
			if (!CommonUtil.IsExpired(info.expired_datetime))
				info.expired_datetime = DateTime.MaxValue;

			// Dictionary.Add throws if two records map to the same option type.
			enemyStaffInfos.Add(item.StaffOptionType, info);
		}
	}

	public void ResetEnemyStaffInfo()
	{
		enemyStaffInfos.Clear();
	}

	/// <summary>
	/// On success the player map, the commission points and the listeners are updated in that
	/// order; on failure a server-error popup is shown and the stored state is kept.
	/// </summary>
	private void OnRequestStaffInfo(MaldivesResult result, List<StaffInfo> staffInfos, int commissionPoint, bool isUnlock)
	{
		if (result.isSuccess)
		{
			SetPlayerStaffInfo(staffInfos);
			SetCommissionPoint(commissionPoint);
			if (onStaffInfoRefresh != null)
				onStaffInfoRefresh(isUnlock);
		}
		else
		{
			UIPopupShortcut.CreateServerRequestFailed(result, null);
		}
	}

	/// <summary>
	/// Replaces the player map. A staff with a LinkedId above zero that is unlocked and not yet
	/// marked checked raises a new-staff notification.
	/// </summary>
	public void SetPlayerStaffInfo(List<StaffInfo> staffInfos)
	{
		playerStaffInfos.Clear();
		for (int i = 0; i < staffInfos.Count; i++)
		{
			StaffInfo info = staffInfos[i];
			StaffProductItem item = BaseTable<int, StaffProductData, StaffProductContainer, StaffProductTable>.Instance.GetStaffData(info.id);
			if (item == null)
				continue;

			playerStaffInfos.Add(item.StaffOptionType, info);
			if (item.LinkedId > 0 && info.unlock && !IsStaffChecked(info.id))
			{
				NotificationExtension.SetNewStaff(info.id);
			}
		}
	}

	public void SetCommissionPoint(int commissionPoint)
	{
		this.commissionPoint = commissionPoint;
	}


	public override void Init (Intent it)
	{
		base.Init(it);
		// Staff info is requested from the server as soon as the singleton starts, and the result
		// goes through the same handler as purchases.
		StaffService.RequestStaffInfo(OnRequestStaffInfo);
	}

	public override void OnReset ()
	{
	}
}
