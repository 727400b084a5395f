/*
 * Tracks progress on one mission during a match. StartMission clears earlier progress and stores
 * the mission, and gameplay hooks then overwrite or increment a single currentValue, each only
 * when the mission's kind matches. HasSucceed and HasFailed compare that value with the mission's
 * target by kind, and IsSuccess adds the player's win and the KO flag from SetIsKOWin. An optional
 * tooltip gets the progress after most updates, and IsAdReady allows a reward ad only for a
 * successful mission.
 */
using UnityEngine;
using Marlboro.SuperRich;
using Marlboro.Xml;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.Advertisement;
using Champion.Advertisement;

public class SuperrichMissionManager : MonoSingleton<SuperrichMissionManager> {
	SuperRichMission mission = null;
	int currentValue = 0;
	bool isKOWin = false;
	UIInGameSuperrichMissionTooltip ingameTooltip = null;

	bool? isAdValid = null;
	int adId = 0;
	/// <summary>
	/// Looks up the ad table entry once and caches whether it exists; adId is set only when the
	/// entry is found, so it is meaningful only after this returns true.
	/// </summary>
	bool IsAdValid {
		get {
			if (isAdValid == null) {
				AdUnitData data = AdTable.Instance.Get("MissionBonus");
				isAdValid = data != null;

				if (data != null) {
					adId = data.ID;
				}
			}
			return (bool)isAdValid;
		}
	}

	public bool isMissionActive {
		get {
			if (mission == null) return false;
			return true;
		}
	}

	/// <summary>
	/// LAST_ATTACK_TYPE and any unlisted kind fall to default and return false.
	/// </summary>
	public bool IsCountMission {
		get {
			if (mission == null) return false;

			switch (mission.MissionKind) {
			default:
				return false;

			case eSuperRichMissionKind.HOW_MANY_CHOCOBAR:
			case eSuperRichMissionKind.HOW_MANY_BEDOWN:
			case eSuperRichMissionKind.BATTLE_TIME_KO:
			case eSuperRichMissionKind.HOW_MANY_USE_MEGAPUNCH:
			case eSuperRichMissionKind.HOW_MANY_ROUND:
			case eSuperRichMissionKind.HP_RATE_Unit:
			case eSuperRichMissionKind.HOW_MANY_BEATEN_OPPONENT:
			case eSuperRichMissionKind.HOW_MANY_WEAVING_OPPONENT:
				return true;
			}
		}
	}

	/// <summary>
	/// Kinds differ in direction. HP rate and weaving succeed once the value reaches the target,
	/// and the four counters succeed while they stay below it. BATTLE_TIME_KO succeeds while the
	/// round is at or under the target, and HOW_MANY_ROUND only on an exact match. With target 3, a
	/// counter at 2 succeeds and at 3 fails.
	/// </summary>
	public bool HasSucceed {
		get {
			if (mission == null)
				return false;

			switch (mission.MissionKind) {
			case eSuperRichMissionKind.HP_RATE_Unit:
			case eSuperRichMissionKind.HOW_MANY_WEAVING_OPPONENT:
				if (currentValue >= mission.MissionValue) return true;
				break;

			case eSuperRichMissionKind.HOW_MANY_CHOCOBAR:
			case eSuperRichMissionKind.HOW_MANY_BEDOWN:
			case eSuperRichMissionKind.HOW_MANY_USE_MEGAPUNCH:
			case eSuperRichMissionKind.HOW_MANY_BEATEN_OPPONENT:
				if (currentValue < mission.MissionValue) return true;
				break;

			case eSuperRichMissionKind.BATTLE_TIME_KO:
				if (currentValue <= mission.MissionValue) return true;
				break;
			case eSuperRichMissionKind.HOW_MANY_ROUND:
				if (currentValue == mission.MissionValue) return true;
				break;
			}
			return false;
		}
	}

	/// <summary>
	/// Not the inverse of HasSucceed: weaving never fails here, and for HOW_MANY_ROUND with target
	/// 3 a round of 2 is neither succeeded nor failed.
	/// </summary>
	public bool HasFailed {
		get {
			if (mission == null)
				return false;

			switch (mission.MissionKind) {
			case eSuperRichMissionKind.HP_RATE_Unit:
				if (currentValue < mission.MissionValue) return true;
				break;

			case eSuperRichMissionKind.HOW_MANY_CHOCOBAR:
			case eSuperRichMissionKind.HOW_MANY_BEDOWN:
			case eSuperRichMissionKind.HOW_MANY_USE_MEGAPUNCH:
			case eSuperRichMissionKind.HOW_MANY_BEATEN_OPPONENT:
				if (currentValue >= mission.MissionValue) return true;
				break;
				
			case eSuperRichMissionKind.BATTLE_TIME_KO:
			case eSuperRichMissionKind.HOW_MANY_ROUND:
				if (currentValue > mission.MissionValue) return true;
				break;
			}
			return false;
		}
	}

	public int MissionId {
		get {
			if (mission == null)
				return -1;
			return mission.Id;
		}
	}

	public string MissionName {
		get {
			if (mission == null)
				return string.Empty;

			return GetMissionDesc(mission);
		}
	}

	public int MissionValue {
		get {
			if (mission == null)
				return -1;
			return mission.MissionValue;
		}
	}

	public int CurrentValue {
		get {
			if (mission == null)
				return -1;
			return currentValue;
		}
	}

	/// <summary>
	/// For LAST_ATTACK_TYPE the target value 0, 1 or 2 becomes a localized attack name and any
	/// other value an empty string; every other kind passes the number itself to the mission's name
	/// template.
	/// </summary>
	public static string GetMissionDesc(SuperRichMission mission) {
		if (mission == null)
			return string.Empty;

		string name = mission.MissionValue.ToString();
		if (mission.MissionKind == eSuperRichMissionKind.LAST_ATTACK_TYPE) {
			switch (mission.MissionValue) {
			case 0:
				name = StringTable.Instance.GetItem("Common_Jab_Name");
				break;
			case 1:
				name = StringTable.Instance.GetItem("Common_Hook_Name");
				break;
			case 2:
				name = StringTable.Instance.GetItem("Common_Uppercut_Name");
				break;
			default:
				name = string.Empty;
				break;
			}
		}

		return StringTable.Instance.Format(mission.MissionName, name);
	}

	/// <summary>
	/// Reads mission without a null check, so it needs an active mission.
	/// </summary>
	public RewardItem GetReward() {
		return new RewardItem(mission.RewardType, 0, mission.Reward);
	}

	/// <summary>
	/// The ad manager is asked only after the table entry exists and the mission has succeeded.
	/// </summary>
	public bool IsAdReady() {
		if (!IsAdValid)
			return false;

		if (!IsSuccess())
			return false;

		return AdManager.instance.IsReady(adId);
	}

	#region Game Play Events
	/// <summary>
	/// Requires an active mission and a player win, checked in that order so the switch never sees
	/// a null mission. The round, last-attack and battle-time kinds also need isKOWin set through
	/// SetIsKOWin; counters succeed if they never reached the failing value.
	/// </summary>
	public bool IsSuccess() {
		if (isMissionActive==true && (bool)GameManager.instance.isPlayerWin) {
			switch (mission.MissionKind) {
			case eSuperRichMissionKind.HP_RATE_Unit:
			case eSuperRichMissionKind.HOW_MANY_WEAVING_OPPONENT:
				return HasSucceed;

			case eSuperRichMissionKind.HOW_MANY_ROUND:
				return isKOWin && HasSucceed;

			case eSuperRichMissionKind.LAST_ATTACK_TYPE:
				return isKOWin && currentValue == mission.MissionValue;

			case eSuperRichMissionKind.BATTLE_TIME_KO:
				return isKOWin && !HasFailed;

			case eSuperRichMissionKind.HOW_MANY_CHOCOBAR:
			case eSuperRichMissionKind.HOW_MANY_BEDOWN:
			case eSuperRichMissionKind.HOW_MANY_USE_MEGAPUNCH:
			case eSuperRichMissionKind.HOW_MANY_BEATEN_OPPONENT:
				return !HasFailed;
			}
		}
		return false;
	}
	#endregion

	public override void Init(Intent it) {
		base.Init();
		ResetMission();
	}

	public override void OnReset() {
	}

	/// <summary>
	/// ResetMission also drops the tooltip, so SetIngameTooltip must be called after StartMission.
	/// </summary>
	public void StartMission(SuperRichMission mission) {
		ResetMission();
		this.mission = mission;
	}

	public void ResetMission()
	{
		mission = null;
		currentValue = 0;
		isKOWin = false;
		ingameTooltip = null;
	}

	/// <summary>
	/// Pushes the current progress to the new tooltip at once.
	/// </summary>
	public void SetIngameTooltip(UIInGameSuperrichMissionTooltip tooltip) {
		ingameTooltip = tooltip;
		UpdateIngameTooltip();
	}

	void UpdateIngameTooltip() {
		if (ingameTooltip != null) {
			ingameTooltip.UpdateMissionInfo(CurrentValue, MissionValue, HasSucceed, HasFailed);
		}
	}

	public void SetIsKOWin(bool isKOWin) {
		this.isKOWin = isKOWin;
	}

	/// <summary>
	/// These update hooks read mission.MissionKind without a null check, so they need an active
	/// mission; each one ignores events for other kinds.
	/// </summary>
	public void UpdateHPRate(int rate) {
		if (mission.MissionKind == eSuperRichMissionKind.HP_RATE_Unit) {
			currentValue = rate;
			UpdateIngameTooltip();
			LogMissionCount("HP Rate");
		}
	}

	/// <summary>
	/// Overwrites the value, so only the last reported attack type counts for IsSuccess.
	/// </summary>
	public void UpdateLastAttackType(int type) {
		if (mission.MissionKind == eSuperRichMissionKind.LAST_ATTACK_TYPE) {
			currentValue = type;
			LogMissionCount("AttackType");
		}
	}

	/// <summary>
	/// Shared by BATTLE_TIME_KO and HOW_MANY_ROUND; the latest round number replaces the previous
	/// one.
	/// </summary>
	public void UpdateRound(int round) {
		if (mission.MissionKind == eSuperRichMissionKind.BATTLE_TIME_KO || mission.MissionKind == eSuperRichMissionKind.HOW_MANY_ROUND) {
			currentValue = round;
			UpdateIngameTooltip();
			LogMissionCount("Round");
		}
	}

	public void CountUseMega() {
		if (mission.MissionKind == eSuperRichMissionKind.HOW_MANY_USE_MEGAPUNCH) {
			currentValue++;
			UpdateIngameTooltip();
			LogMissionCount("MegaPunch");
		}
	}

	public void CountBeaten() {
		if (mission.MissionKind == eSuperRichMissionKind.HOW_MANY_BEATEN_OPPONENT) {
			currentValue++;
			UpdateIngameTooltip();
			LogMissionCount("Beaten");
		}
	}

	public void CountChocobar() {
		if (mission.MissionKind == eSuperRichMissionKind.HOW_MANY_CHOCOBAR) {
			currentValue++;
			UpdateIngameTooltip();
			LogMissionCount("Chocobar");
		}
	}

	public void CountBeDown() {
		if (mission.MissionKind == eSuperRichMissionKind.HOW_MANY_BEDOWN) {
			currentValue++;
			UpdateIngameTooltip();
			LogMissionCount("BeDown");
		}
	}

	public void CountWeaving() {
		if (mission.MissionKind == eSuperRichMissionKind.HOW_MANY_WEAVING_OPPONENT) {
			currentValue++;
			UpdateIngameTooltip();
			LogMissionCount("Weaving");
		}
	}

	/// <summary>
	/// Only attacks aimed at the player count. A hit or damage adds one beaten count even if both
	/// flags are set, and a miss adds one weaving count.
	/// </summary>
	public void ProcessAttackResult(AttackResult result) {
		if (result.target == GameManager.player) {
			if (result.isHit || result.isDamaged) {
				CountBeaten();
			}
			if (result.isMiss) {
				CountWeaving();
			}
		}
	}

	void LogMissionCount(string eventName) {
	}
}
