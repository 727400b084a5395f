/*
 * The player's match log: the fights others fought against the player's boxer (the defense log) and
 * the player's own attacks (the offense log), as the server keeps them (RevengeMatch/requestMatchLog).
 * A defense entry newer than the last visit of the defense record is new: the lobby tells of the new
 * ones once (NewDefensePopup), and the record marks them until the player leaves it. From a defense
 * entry the player may take revenge: the attacker's boxer is asked for and the revenge wait mode
 * entered; the entry itself is asked for again afterwards, since its revenge is then used.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro.MatchRound;
using Champion.Skill;

public class RevengeMatchManager : MonoSingleton<RevengeMatchManager>
{
	public delegate void OnActionResult(MaldivesResult result);

	private const string LastCheckTimeKey = "RevengeMatch/LastCheckTime";
	private const string LastNotifyTimeKey = "RevengeMatch/LastNotifyTime";

	private List<MatchLogItem> defenseLog = new List<MatchLogItem>();
	private List<MatchLogItem> offenseLog = new List<MatchLogItem>();

	private bool loading = false;
	private OnActionResult loadingCallbacks = null;

	/// <summary>
	/// The fights against the player's boxer.
	/// </summary>
	public List<MatchLogItem> DefenseLog
	{
		get { return defenseLog; }
	}

	/// <summary>
	/// The player's own attacks.
	/// </summary>
	public List<MatchLogItem> OffenseLog
	{
		get { return offenseLog; }
	}

	/// <summary>
	/// There are defense entries the lobby has not told of yet.
	/// </summary>
	public bool NotifyNewMatch
	{
		get { return GetNewest(LastNotifyTimeKey).Count > 0; }
	}

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	public override void Init(Intent it)
	{
		defenseLog = new List<MatchLogItem>();
		offenseLog = new List<MatchLogItem>();

		RefreshMatchLog(null);
	}

	public override void OnReset()
	{
		defenseLog = new List<MatchLogItem>();
		offenseLog = new List<MatchLogItem>();
		loading = false;
		loadingCallbacks = null;
	}

	/// <summary>
	/// Asks the server for the match log again; callback gets the result once the lists are set.
	/// </summary>
	public void RefreshMatchLog(OnActionResult callback)
	{
		if (callback != null)
		{
			loadingCallbacks += callback;
		}

		if (loading)
		{
			return;
		}

		loading = true;
		RevengeService.RequestMatchLog((MaldivesResult result, IList<MatchLogItem> logList) =>
		{
			loading = false;

			if (result.isSuccess && logList != null)
			{
				SetLog(logList);
			}

			OnActionResult callbacks = loadingCallbacks;
			loadingCallbacks = null;
			if (callbacks != null)
			{
				callbacks(result);
			}
		});
	}

	/// <summary>
	/// Asks the server for one entry again and puts it in place of the kept one.
	/// </summary>
	public void RefreshRevengeMatchLog(long memberIdx, long matchSN, OnActionResult callback = null)
	{
		RevengeService.RequestTargetMatchLog(memberIdx, matchSN, (MaldivesResult result, MatchLogItem item) =>
		{
			if (result.isSuccess && item != null)
			{
				Replace(defenseLog, item);
				Replace(offenseLog, item);
			}

			if (callback != null)
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// Takes revenge for a defense entry: asks for the attacker's boxer, makes it the opponent and
	/// enters the revenge wait mode, then runs onStart. callback, when given, gets the result.
	/// </summary>
	public void OnRevengeMatch(MatchLogItem matchLog, OnActionResult callback, Action onStart)
	{
		if (matchLog == null)
		{
			return;
		}

		RevengeService.RequestRevengePlayer(matchLog, (result, user, skills, skillSlots, clanSkills, clanSlot) =>
		{
			if (result.isSuccess && user != null)
			{
				GameManager gameManager = MonoSingleton<GameManager>.instance;
				gameManager.selectedMatchLogItem = matchLog;
				gameManager.searchedData = user;

				Character enemy = GameManager.enemy;
				enemy.skillSystem.SetSkills(SkillGroup.Default, user.skills);
				user.RefreshEquipData(enemy, true);
				MonoSingleton<Npc>.instance.SelectNpc(user);

				gameManager.SetMatchType(MatchType.REVENGE);
				gameManager.ChangeGameMode(GameType.RevengeWaitMode);

				if (onStart != null)
				{
					onStart();
				}
			}
			else if (result.isSuccess == false)
			{
				UIPopupShortcut.CreateServerRequestFailed(result, null);
			}

			if (callback != null)
			{
				callback(result);
			}
		});
	}

	/// <summary>
	/// The entry is a defense newer than the last visit of the defense record.
	/// </summary>
	public bool IsNewMatchLog(MatchLogItem matchLog)
	{
		if (matchLog == null || matchLog.IS_ATTACKER)
		{
			return false;
		}

		return matchLog.MATCH_DATE > CommonUtil.GetDateTime(LastCheckTimeKey, DateTime.MinValue);
	}

	/// <summary>
	/// The player has seen the defense record: its entries are no longer new.
	/// </summary>
	public void OnLeaveDefenseRecord()
	{
		DateTime newest = GetNewestDate();
		if (newest > CommonUtil.GetDateTime(LastCheckTimeKey, DateTime.MinValue))
		{
			CommonUtil.SetDateTime(LastCheckTimeKey, newest);
		}
	}

	/// <summary>
	/// Tells of the defenses since the last telling (NewDefensePopup) and marks them told.
	/// </summary>
	public void ShowNotification()
	{
		List<MatchLogItem> newest = GetNewest(LastNotifyTimeKey);
		if (newest.Count == 0)
		{
			return;
		}

		CommonUtil.SetDateTime(LastNotifyTimeKey, GetNewestDate());

		Intent it = new Intent();
		it["NEWEST_REVENGE_LIST"] = newest;
		UIPopupUtil.ShowPopup("NewDefensePopup", it);
	}

	/// <summary>
	/// The player attacked the member in the mode today (UTC day).
	/// </summary>
	public bool isTodayAttacked(long memberIdx, eModeType modeType)
	{
		DateTime today = CommonUtil.UTCNow.Date;
		return offenseLog.Exists(log => log.TARGET_MEMBER_IDX == memberIdx && log.MODE_TYPE == modeType && log.MATCH_DATE.Date == today);
	}

	/// <summary>
	/// The player attacked the member today (UTC day), in any mode.
	/// </summary>
	public bool isTodayAttacked(long memberIdx)
	{
		DateTime today = CommonUtil.UTCNow.Date;
		return offenseLog.Exists(log => log.TARGET_MEMBER_IDX == memberIdx && log.MATCH_DATE.Date == today);
	}

	private void SetLog(IList<MatchLogItem> logList)
	{
		defenseLog = new List<MatchLogItem>();
		offenseLog = new List<MatchLogItem>();

		for (int i = 0; i < logList.Count; ++i)
		{
			MatchLogItem item = logList[i];
			if (item == null)
			{
				continue;
			}

			if (item.IS_ATTACKER)
			{
				offenseLog.Add(item);
			}
			else
			{
				defenseLog.Add(item);
			}
		}
	}

	private List<MatchLogItem> GetNewest(string sinceKey)
	{
		DateTime since = CommonUtil.GetDateTime(sinceKey, DateTime.MinValue);
		return defenseLog.FindAll(log => log.MATCH_DATE > since);
	}

	private DateTime GetNewestDate()
	{
		DateTime newest = DateTime.MinValue;
		for (int i = 0; i < defenseLog.Count; ++i)
		{
			if (defenseLog[i].MATCH_DATE > newest)
			{
				newest = defenseLog[i].MATCH_DATE;
			}
		}
		return newest;
	}

	private static void Replace(List<MatchLogItem> list, MatchLogItem item)
	{
		int index = list.FindIndex(log => log.MATCH_SN == item.MATCH_SN);
		if (index >= 0)
		{
			list[index] = item;
		}
	}
}
