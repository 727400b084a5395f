/*
 * The group match (studio championship): the server picks a group of rivals for the player
 * (GROUPMATCHINFO: their member ids, the matches played today, the recharges used, the next daily
 * reset); the player fights them MatchCountMax times a day, and may recharge the count with cash or an
 * ad RechargeCountMax times. The rivals' profiles are asked for with their ids and kept for
 * ProfileUpdateTerm; the division ranking they are shown with is asked again after RankingUpdateTerm.
 * A new group of rivals (after a result or a daily reset) is flagged until the panel has shown its
 * entrance (RankerUpdated, OnNotityRankerUpdate).
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Marlboro.Advertisement;
using Marlboro.GroupMatch;
using Marlboro.MatchBot;
using Marlboro.Xml;
using Champion.Advertisement;
using Champion.Game;
using Champion.Network;

public class GroupMatchManager : MonoSingleton<GroupMatchManager>
{
	private const string MatchInfoKey = "GROUPMATCHINFO";
	private const string ContentsName = "GroupMatch";
	private const string RechargeAdName = "GroupMatchRecharge";
	private const string SceneName = "GroupMatchSelect";

	private GroupMatchInfo matchInfo = null;

	/// <summary>
	/// The rivals' profiles, in the order of the info's member ids.
	/// </summary>
	private List<MatchUserProfile> profiles = new List<MatchUserProfile>();

	/// <summary>
	/// The member ids the kept profiles were asked for.
	/// </summary>
	private List<long> profileTargets = new List<long>();

	private DateTime profileUpdateTime = DateTime.MinValue;
	private DateTime rankingUpdateTime = DateTime.MinValue;

	private bool requestingProfiles = false;
	private bool requestingRankings = false;

	/// <summary>
	/// Raised when the rivals' profiles are ready (asked again or still fresh).
	/// </summary>
	public event Action OnProfileUpdate;

	/// <summary>
	/// Raised when the division ranking is ready (asked again or still fresh).
	/// </summary>
	public event Action OnRankingUpdate;

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	/// <summary>
	/// The group match is open to the player (its contents are unlocked).
	/// </summary>
	public bool Unlocked
	{
		get { return ContentsUnlock.IsUnlock(ContentsName); }
	}

	/// <summary>
	/// The server has given the player a group of rivals.
	/// </summary>
	public bool Active
	{
		get { return matchInfo != null && TargetCount > 0; }
	}

	/// <summary>
	/// A new group of rivals was given and not shown yet.
	/// </summary>
	public bool RankerUpdated
	{
		get;
		private set;
	}

	public int UserCount
	{
		get { return TargetCount; }
	}

	public int MatchCountMax
	{
		get { return Constants.GroupMatch.MatchCountMax; }
	}

	public int MatchCountLeft
	{
		get
		{
			if (matchInfo == null)
			{
				return 0;
			}
			return Math.Max(0, MatchCountMax - matchInfo.MatchCount);
		}
	}

	/// <summary>
	/// The matches of today are used up and a recharge is left.
	/// </summary>
	public bool CanRecharge
	{
		get
		{
			return matchInfo != null
				&& MatchCountLeft == 0
				&& matchInfo.RechargeCount < Constants.GroupMatch.RechargeCountMax;
		}
	}

	/// <summary>
	/// When the matches of the day are given back.
	/// </summary>
	public DateTime DailyResetTime
	{
		get
		{
			if (matchInfo != null && matchInfo.ResetTime > DateTime.MinValue)
			{
				return matchInfo.ResetTime;
			}
			return CommonUtil.GetDailyResetTime(CommonUtil.UTCNow);
		}
	}

	private int TargetCount
	{
		get
		{
			if (matchInfo == null || matchInfo.TargetMemberIdxList == null)
			{
				return 0;
			}
			return matchInfo.TargetMemberIdxList.Count;
		}
	}

	public override void Init(Intent it)
	{
		Clear();

		if (it != null && it.Contains(MatchInfoKey))
		{
			JsonData info = it[MatchInfoKey] as JsonData;
			if (info != null && info.IsObject)
			{
				ApplyMatchInfo(JsonMapper.ToObject<GroupMatchInfo>(info));
			}
		}
	}

	public override void OnReset()
	{
		Clear();
	}

	public MatchUserProfile Get(int index)
	{
		if (index < 0 || index >= profiles.Count)
		{
			return null;
		}
		return profiles[index];
	}

	public MatchUserProfile Get(long memberIdx)
	{
		return profiles.Find(profile => profile != null && profile.MemberIdx == memberIdx);
	}

	public void OnNotityRankerUpdate()
	{
		RankerUpdated = false;
	}

	/// <summary>
	/// Asks the server for the group match info; callback gets whether the player has a group.
	/// </summary>
	public void RequestMatchInfo(Action<bool> callback)
	{
		GroupMatchService.RequestMatchInfo((MaldivesResult result, GroupMatchInfo info) =>
		{
			if (result.isSuccess && info != null)
			{
				ApplyMatchInfo(info);
			}

			if (callback != null)
			{
				callback(result.isSuccess && Active);
			}
		});
	}

	/// <summary>
	/// Makes the rivals' profiles ready: asks for them when the group changed or they are older than
	/// ProfileUpdateTerm (asking for the group first when it isn't known), else raises
	/// OnProfileUpdate with the kept ones at once.
	/// </summary>
	public void RefreshProfiles()
	{
		if (matchInfo == null)
		{
			RequestMatchInfo((bool success) =>
			{
				if (success)
				{
					RefreshProfiles();
				}
			});
			return;
		}

		if (ProfilesFresh())
		{
			RaiseProfileUpdate();
			return;
		}

		if (requestingProfiles)
		{
			return;
		}

		requestingProfiles = true;
		List<long> targets = new List<long>(matchInfo.TargetMemberIdxList);
		GroupMatchService.RequestMatchUserProfile(targets, (MaldivesResult result, List<MatchUserProfile> received) =>
		{
			requestingProfiles = false;
			if (result.isSuccess == false || received == null)
			{
				return;
			}

			profiles = new List<MatchUserProfile>();
			for (int i = 0; i < targets.Count; ++i)
			{
				long memberIdx = targets[i];
				profiles.Add(received.Find(profile => profile != null && profile.MemberIdx == memberIdx));
			}
			profileTargets = targets;
			profileUpdateTime = CommonUtil.UTCNow;

			RaiseProfileUpdate();
		});
	}

	/// <summary>
	/// Makes the division ranking ready: asks for it when it is older than RankingUpdateTerm, else
	/// raises OnRankingUpdate at once.
	/// </summary>
	public void RefreshRankings()
	{
		if (CommonUtil.UTCNow - rankingUpdateTime < Constants.GroupMatch.RankingUpdateTerm)
		{
			RaiseRankingUpdate();
			return;
		}

		if (requestingRankings)
		{
			return;
		}

		requestingRankings = true;
		DivisionLeagueManager.instance.LoadRanking((MaldivesResult result) =>
		{
			requestingRankings = false;
			if (result.isSuccess)
			{
				rankingUpdateTime = CommonUtil.UTCNow;
			}

			RaiseRankingUpdate();
		});
	}

	/// <summary>
	/// The unit of the recharge ad is ready to be watched for a recharge.
	/// </summary>
	public bool IsAdReady()
	{
		if (CanRecharge == false)
		{
			return false;
		}

		AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(RechargeAdName);
		return adData != null && AdManager.instance.IsReady(adData.ID);
	}

	/// <summary>
	/// Gives the matches of the day back, paid with cash or with the recharge ad just watched.
	/// </summary>
	public void RequestRecharge(bool ad, Action<bool> callback)
	{
		int? adId = null;
		if (ad)
		{
			AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(RechargeAdName);
			if (adData == null)
			{
				if (callback != null)
				{
					callback(false);
				}
				return;
			}
			adId = adData.ID;
		}

		GroupMatchService.RequestRecharge(adId, (MaldivesResult result, GroupMatchInfo info) =>
		{
			if (result.isSuccess && info != null)
			{
				ApplyMatchInfo(info);
			}
			else if (result.isSuccess == false)
			{
				UIPopupShortcut.CreateServerRequestFailed(result, null);
			}

			if (callback != null)
			{
				callback(result.isSuccess);
			}
		});
	}

	public void StartGame(long memberIdx, Action<MaldivesResult, JsonData> callback)
	{
		GroupMatchService.StartGame(memberIdx, callback);
	}

	/// <summary>
	/// Sends the fight's result; the group match info of the answer (today's count, maybe a new
	/// group) is kept before the callback runs.
	/// </summary>
	public void GameResult(GroupMatchService.OnGameResult callback)
	{
		GroupMatchService.GameResult((result, matchResult, newMatch, starPointNew, starPointDelta, changeWeek) =>
		{
			if (result.isSuccess && newMatch != null)
			{
				ApplyMatchInfo(newMatch);
			}

			// The rivals' scores changed with the fight.
			rankingUpdateTime = DateTime.MinValue;

			if (callback != null)
			{
				callback(result, matchResult, newMatch, starPointNew, starPointDelta, changeWeek);
			}
		});
	}

	/// <summary>
	/// Leaves the result screen of a group match for the group match screen.
	/// </summary>
	public void Next()
	{
		MonoSingleton<GameManager>.instance.Back(SceneName);
	}

	private void ApplyMatchInfo(GroupMatchInfo info)
	{
		bool hadGroup = matchInfo != null;
		List<long> before = hadGroup && matchInfo.TargetMemberIdxList != null ? matchInfo.TargetMemberIdxList : new List<long>();

		matchInfo = info;

		if (SameTargets(before, info.TargetMemberIdxList) == false)
		{
			// A new group: its profiles are asked for at the next refresh, and its entrance shown.
			profileUpdateTime = DateTime.MinValue;
			if (hadGroup)
			{
				RankerUpdated = true;
			}
		}
	}

	private bool ProfilesFresh()
	{
		if (SameTargets(profileTargets, matchInfo.TargetMemberIdxList) == false)
		{
			return false;
		}
		return CommonUtil.UTCNow - profileUpdateTime < Constants.GroupMatch.ProfileUpdateTerm;
	}

	private static bool SameTargets(List<long> a, List<long> b)
	{
		int countA = a != null ? a.Count : 0;
		int countB = b != null ? b.Count : 0;
		if (countA != countB)
		{
			return false;
		}

		for (int i = 0; i < countA; ++i)
		{
			if (a[i] != b[i])
			{
				return false;
			}
		}
		return true;
	}

	private void RaiseProfileUpdate()
	{
		if (OnProfileUpdate != null)
		{
			OnProfileUpdate();
		}
	}

	private void RaiseRankingUpdate()
	{
		if (OnRankingUpdate != null)
		{
			OnRankingUpdate();
		}
	}

	private void Clear()
	{
		matchInfo = null;
		profiles = new List<MatchUserProfile>();
		profileTargets = new List<long>();
		profileUpdateTime = DateTime.MinValue;
		rankingUpdateTime = DateTime.MinValue;
		requestingProfiles = false;
		requestingRankings = false;
		RankerUpdated = false;
	}
}
