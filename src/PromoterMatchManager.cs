/*
 * The promoter match: a scheduled bout a promoter arranges for the player. The server keeps it
 * (PROMOTERMATCH_INFO: the match row, whether it is scheduled, how many league fights are left before
 * it is set, the time it may be fought until); UpdateStatus asks for it again after every league or
 * promoter fight. While the promoter is arranging it the state is Searched; once it is set it is
 * Completed until its limit time, and the opponent's data is asked for so the poster can show it.
 * Entry may need a VIP (the row's entry terms: a VIP id and its level); the reward may be raised by
 * watching the PromoterBonus ad.
 */
using System;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using MaldivesUnity.Util;
using Marlboro.Advertisement;
using Marlboro.MatchBot;
using Marlboro.PromoterMatch;
using Marlboro.Vip;
using Marlboro.Xml;
using Champion;
using Champion.Advertisement;
using Champion.Game;

public class PromoterMatchManager : MonoSingleton<PromoterMatchManager>
{
	private const string MatchInfoKey = "PROMOTERMATCH_INFO";
	private const string ContentsName = "PromoterMatch";
	private const string BonusAdName = "PromoterBonus";

	private MatchState state = MatchState.None;
	private bool updating = false;
	private bool requestingOpponent = false;

	public PromoterMatchInfo matchInfo
	{
		get;
		private set;
	}

	/// <summary>
	/// The opponent of the set match; null until it has been asked for.
	/// </summary>
	public PcCharacterData OpponentData
	{
		get;
		private set;
	}

	public MatchState State
	{
		get { return state; }
	}

	/// <summary>
	/// Raised when the state or the match changed.
	/// </summary>
	public event Action StateChanged;

	/// <summary>
	/// Raised when the opponent's data came.
	/// </summary>
	public event Action OpponentChanged;

	public override bool destroyOnLoad
	{
		get { return false; }
	}

	/// <summary>
	/// The player may be offered promoter matches (the contents are unlocked).
	/// </summary>
	public bool Unlocked
	{
		get { return ContentsUnlock.IsUnlock(ContentsName); }
	}

	/// <summary>
	/// The match is set and may still be fought.
	/// </summary>
	public bool isPromoterComplete
	{
		get { return state == MatchState.Completed && matchInfo != null && CommonUtil.IsExpired(matchInfo.MatchLimitTime) == false; }
	}

	public override void Init(Intent it)
	{
		matchInfo = null;
		OpponentData = null;
		state = MatchState.None;
		updating = false;
		requestingOpponent = false;

		if (it != null && it.Contains(MatchInfoKey))
		{
			JsonData info = it[MatchInfoKey] as JsonData;
			if (info != null && info.IsObject)
			{
				Apply(JsonMapper.ToObject<PromoterMatchInfo>(info));
			}
		}
	}

	public override void OnReset()
	{
		matchInfo = null;
		OpponentData = null;
		state = MatchState.None;
		updating = false;
		requestingOpponent = false;
	}

	/// <summary>
	/// How many league fights are left before the promoter sets the match.
	/// </summary>
	public int GetLeftCount()
	{
		return matchInfo != null ? Math.Max(0, matchInfo.LeftMatchCount) : 0;
	}

	/// <summary>
	/// Asks the server for the match again (after a fight, or when force is set, at once; else only
	/// when the set match ran out of time), then for its opponent once it is set.
	/// </summary>
	public void UpdateStatus(bool force)
	{
		if (updating)
		{
			return;
		}

		if (force == false && matchInfo != null && (state != MatchState.Completed || isPromoterComplete))
		{
			return;
		}

		updating = true;
		PromoterMatchService.RequestMatchInfo((MaldivesResult result, PromoterMatchInfo info) =>
		{
			updating = false;
			if (result.isSuccess)
			{
				Apply(info);
			}
		});
	}

	/// <summary>
	/// The player meets the match's entry terms: none, or the VIP they name is equipped at their
	/// level or above. Without them the player may still enter for the pass fee.
	/// </summary>
	public bool CheckPlayable()
	{
		if (matchInfo == null)
		{
			return false;
		}

		PromoterMatchData data = BaseTable<int, PromoterMatchData, PromoterMatchContainer, PromoterMatchTable>.Instance.GetPromoterMatchData(matchInfo.MatchId);
		if (data == null)
		{
			return false;
		}

		if (data.EntryTerms_Type == 0)
		{
			return true;
		}

		VipInfo equip = MonoSingleton<VipManager>.instance.GetCurrentEquip();
		if (equip == null || equip.Vip_ID != data.EntryTerms_Type)
		{
			return false;
		}

		return MonoSingleton<VipManager>.instance.GetVipLevel(equip.Vip_ID) >= data.EntryTerms_Value;
	}

	/// <summary>
	/// The bonus ad may be watched now.
	/// </summary>
	public bool IsAdReady()
	{
		AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(BonusAdName);
		return adData != null && MonoSingleton<AdManager>.instance.IsReady(adData.ID);
	}

	/// <summary>
	/// Claims the reward raise of the bonus ad just watched; callback gets whether the server took it.
	/// </summary>
	public void RequestAdBonus(Action<bool> callback)
	{
		AdUnitData adData = BaseTable<int, AdUnitData, AdContainer, AdTable>.Instance.Get(BonusAdName);
		if (adData == null)
		{
			if (callback != null)
			{
				callback(false);
			}
			return;
		}

		PromoterMatchService.RequestMatchBonus(adData.ID, (MaldivesResult result) =>
		{
			if (result.isSuccess == false)
			{
				UIPopupShortcut.CreateServerRequestFailed(result, null);
			}

			if (callback != null)
			{
				callback(result.isSuccess);
			}
		});
	}

	private void Apply(PromoterMatchInfo info)
	{
		bool sameMatch = matchInfo != null && info != null && matchInfo.MatchId == info.MatchId && matchInfo.MatchLimitTime == info.MatchLimitTime;
		MatchState before = state;

		matchInfo = info;
		state = GetState(info);

		if (state != MatchState.Completed || sameMatch == false)
		{
			OpponentData = null;
		}

		if (state == MatchState.Completed && before != MatchState.Completed)
		{
			NotificationExtension.SetGeneratePromoterMatch(info);
		}
		else if (state != MatchState.Completed && before == MatchState.Completed)
		{
			NotificationExtension.ResetGeneratePromoterMatch(info);
		}

		if (StateChanged != null)
		{
			StateChanged();
		}

		if (state == MatchState.Completed && OpponentData == null)
		{
			RequestOpponent();
		}
	}

	private static MatchState GetState(PromoterMatchInfo info)
	{
		if (info == null || info.MatchId == 0)
		{
			return MatchState.None;
		}

		if (info.MatchScheduled == false || info.LeftMatchCount > 0)
		{
			return MatchState.Searched;
		}

		if (CommonUtil.IsExpired(info.MatchLimitTime))
		{
			return MatchState.None;
		}

		return MatchState.Completed;
	}

	private void RequestOpponent()
	{
		if (requestingOpponent)
		{
			return;
		}

		requestingOpponent = true;
		PromoterMatchService.RequestMatchEnemyInfo((MaldivesResult result, MatchUserProfile profile) =>
		{
			requestingOpponent = false;
			if (result.isSuccess == false || profile == null)
			{
				return;
			}

			OpponentData = MatchService.MakeNpcData(profile);

			if (OpponentChanged != null)
			{
				OpponentChanged();
			}
		});
	}
}
