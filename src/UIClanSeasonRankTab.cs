/*
 * Shows the current clan season: its number, a banner, a countdown and the season leaderboard.
 * Init finds the season id from the schedule table and loads that season's banner from its reward
 * data. It then starts the once-per-second timer coroutine and requests the season leaderboard. If
 * a season reward is pending, it also opens the reward popup. OnClose and OnLeavePanel stop the
 * timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using UnityEngine;
using Marlboro;
using Marlboro.Clan;
using Marlboro.Xml;
using Marlboro.GameCustomData;
using MaldivesUnity;

public class UIClanSeasonRankTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;
    [SerializeField]
    private UILabel _searchResultLabel;
    [SerializeField]
    private UITexture _background;
    [SerializeField]
    private UILabelHelper _labelSeason;
    [SerializeField]
    private UILabelHelper _labelTimer;

    [SerializeField]
    private GameObject _objSeasonRewardMark;

    private List<ClanInfo> _clanSeasonRankList = null;

    public void Init()
    {
        int seasonId = 0;

        // seasonId stays 0 unless the schedule lookup writes a value through its out parameter.
        bool res = BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetSchedule(Constants.UTCNow, Marlboro.Scheduler.eScheduleType.Season, out seasonId);

        // The banner comes from the season's reward entry for the second argument 1, then is
        // loaded by path from Resources.
        SeasonCycleRewardData seasonData = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetSeasonReward(seasonId, 1);
        _background.mainTexture = Resources.Load(seasonData.BannerImg) as Texture;

        _labelSeason.DoRefresh(seasonId);
        // The coroutine is started by name. Because Init runs on each panel entry, the timer is
        // stopped in OnClose and OnLeavePanel.
        StartCoroutine("UpdateSeasonTimer");
        // The leaderboard is requested on every entry, with no cached list.
        MonoSingleton<ClanManager>.instance.RequestClanSeasonLeaderBoard(OnClanSeasonRankList);

        if (MonoSingleton<ClanManager>.instance.clanRewardInfo != null)
        {
            
            if (MonoSingleton<ClanManager>.instance.clanRewardInfo.HasSeasonReward == true)
            {
                string popupName = "ClanSeasonRewardPopup";
                if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) == false)
                {
                    Intent intent = new Intent();
                    // The reward mark object is passed as END_EVENT so the popup can act on it.
                    intent["END_EVENT"] = _objSeasonRewardMark;
                    UIPopupUtil.ShowPopup(popupName, intent, true);
                }
            }
        }
        else
        {
            // With no reward info at all, the reward mark is hidden.
            if (_objSeasonRewardMark != null)
            {
                _objSeasonRewardMark.SetActive(false);
            }
        }
    }

    public void OnClanSeasonRankList(MaldivesResult result, List<ClanInfo> clanList)
    {
        if (result.isSuccess)
        {
            _clanSeasonRankList = clanList;

            // An empty list only shows the empty label; the scroll view is not reinitialized.
            if (_clanSeasonRankList.Count == 0)
            {
                ShowNoClan();
            }
            else
            {
                _scrollView.Initialization(_clanSeasonRankList.Count, OnScrolling);
                ShowClanList();
            }
        }
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<UIClanRankListItem>();
        if (listItem == null)
        {
            return;
        }

        var info = _clanSeasonRankList[index];
        listItem.SetClanInfo(info, null);
    }

    private void ShowClanList()
    {
        _scrollView.gameObject.SetActive(true);
        _searchResultLabel.gameObject.SetActive(false);
    }

    private void ShowNoClan()
    {
        _scrollView.gameObject.SetActive(false);
        _searchResultLabel.gameObject.SetActive(true);
    }

    public void OnSeasonRewardInfo()
    {
        string popupName = "ClanInfoSeasonRewardPopup";
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popupName) == false)
        {
            Intent intent = new Intent();
            UIPopupUtil.ShowPopup(popupName, intent, true);
        }
    }

    public override void OnClose()
    {
        StopAllCoroutines();
    }

    public override void OnEnterPanel()
    {
        Init();
    }

    /// <summary>
    /// Runs until stopped, refreshing the countdown once per second from the remaining season time.
    /// </summary>
    private IEnumerator UpdateSeasonTimer()
    {
        while (true)
        {
            long remainTime = 0;

            bool isSchedule = BaseTable<int, Marlboro.GameCustomData.GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetScheduleRemainTime(Constants.UTCNow, Marlboro.Scheduler.eScheduleType.Season, out remainTime);
            // The remaining seconds become a TimeSpan; for example, 90061 seconds gives 1 day, 1
            // hour, 1 minute and 1 second. The value is cast to int first.
            System.TimeSpan elapsedTime = new System.TimeSpan(0, 0, (int)remainTime);
            _labelTimer.DoRefresh(StringTableExtension.ToString(elapsedTime, 2));
            yield return new WaitForSeconds(1.0f);
        }
    }

    public override void OnLeavePanel()
    {
        StopAllCoroutines();
    }
}
