/*
 * Lists the reward for each rank band of the current clan ranking season. OnCreate reads the
 * season number from the CLAN_RANKING schedule at UTCNow and puts it in the title and in a tooltip
 * along with the SEASON_TOP_CUT constant. It then turns the season's reward rows into
 * AddRankSeasonCycleRewardData with inclusive rank ranges and hands them to the recycling scroll
 * view, which fills each row in OnScrolling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Champion.UI;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Constants;
using Marlboro.GameCustomData;
using Marlboro.Scheduler;
using Marlboro.Clan;
using Marlboro.DivisionLeague;
using Marlboro.Rewards;

public class UIClanInfoSeasonRewardPopup : UIPopupActivity
{
    [SerializeField]
    UILabelHelper _labelTitle;            

    [SerializeField]
    UILabelHelper _labelToolTip;

    [SerializeField]
    UIRecyclingScrollView _scrollView;

    List<AddRankSeasonCycleRewardData> _listRewardData = new List<AddRankSeasonCycleRewardData>();
    
    public override void OnCreate(Intent it)
    {
        int nowSeason = 0;
        bool b1 = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetSchedule(Constants.UTCNow, eScheduleType.CLAN_RANKING, out nowSeason);

        _labelTitle.DoRefresh(nowSeason);

        int topCutValue = (int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, ConstantTable>.Instance[Marlboro.Constants.ConstantsType.SEASON_TOP_CUT];
        _labelToolTip.DoRefresh(nowSeason, topCutValue);

        SeasonCycleRewardData data = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetSeasonReward(nowSeason, 1);

        // Cleared first so the list never holds rows from an earlier OnCreate.
        _listRewardData.Clear();

        // Each row covers the ranks from the one after the previous row's SeasonRank up to its own
        // SeasonRank, so rows must come sorted by ascending SeasonRank. For example, SeasonRank
        // values 1, 3 and 10 give the bands 1–1 (isOnce), 2–3 and 4–10.
        int rankMin = 1;
        List<SeasonCycleRewardData> listData = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetListSeasonReward(nowSeason); //리워드 상세정보
        for (int i = 0; i < listData.Count; ++i)
        {
            AddRankSeasonCycleRewardData addRankSeasonCycleRewardData = new AddRankSeasonCycleRewardData();

            addRankSeasonCycleRewardData.MailSubTypeNum = listData[i].MailSubTypeNum;
            addRankSeasonCycleRewardData.BannerImg      = listData[i].BannerImg;
            addRankSeasonCycleRewardData.PackageID      = listData[i].PackageID;
            addRankSeasonCycleRewardData.RewardImg1     = listData[i].RewardImg1;
            addRankSeasonCycleRewardData.RewardImg2     = listData[i].RewardImg2;
            addRankSeasonCycleRewardData.RewardImg3     = listData[i].RewardImg3;
            addRankSeasonCycleRewardData.RewardString1  = listData[i].RewardString1;
            addRankSeasonCycleRewardData.RewardString2  = listData[i].RewardString2;
            addRankSeasonCycleRewardData.RewardString3  = listData[i].RewardString3;
            addRankSeasonCycleRewardData.SeasonCycle    = listData[i].SeasonCycle;
            addRankSeasonCycleRewardData.SeasonRank     = listData[i].SeasonRank;
            addRankSeasonCycleRewardData.isOnce         = listData[i].SeasonRank == rankMin;
            addRankSeasonCycleRewardData.rankMin        = rankMin;
            addRankSeasonCycleRewardData.rankMax        = listData[i].SeasonRank;

            // Moving the lower bound past this row's rank is what keeps the bands from
            // overlapping.
            rankMin = listData[i].SeasonRank + 1;

            // Keeps the row's list position; row 0 gets the single layout in the item.
            addRankSeasonCycleRewardData.index = i;

            _listRewardData.Add(addRankSeasonCycleRewardData);
        }

        _scrollView.Initialization(_listRewardData.Count, OnScrolling);        
    }

    void OnScrolling(UIRecyclingListItem item, int index)
    {
        var box = item.GetComponent<UIClanInfoSeasonRewardItem>();
        if (box == null)
            return;

        AddRankSeasonCycleRewardData data = _listRewardData[index];
        // Rows are built with no click handler.
        box.SetInfo(data);
    }

    public override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnClose()
    {

    }
}
