/*
 * Fills the donation-reward scroll list. Row i shows the box of the first item in the reward
 * package for donation level i+1 and the player's league tier grade. The row for the clan's
 * current donation level is highlighted, and the scroll view then springs to it.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Clan;
using Marlboro.Rewards;
using Marlboro.Xml;
using Marlboro.Box;

public class UIClanRewardScrollPopup : UIPopupActivity
{
    [SerializeField] List<UIClanRewardScrollItem> listObject;
    [SerializeField] UIScrollView scrollView;
    public override void OnCreate(Intent it)
    {
        int currLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)MonoSingleton<ClanManager>.instance.clanInfo.DonationPoint);
        int rewardIndex = 0;
        List<RewardItem> items = null;
        BoxData boxData = null;
     
        for (int i = 0; i < listObject.Count; i++)
        {
            // Reward 목록을 불러옴
            rewardIndex = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward(i + 1, MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
            items = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(rewardIndex);
            boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(items[0].ID);
            
            listObject[i].SetContentUI(boxData);
            // Levels are 1-based and rows 0-based, so level 3 highlights row 2 and level 0
            // highlights no row.
            listObject[i].SetBackGround(currLevel - 1 == i);
        }

        if (currLevel == 0 || currLevel == 1)
        {
            AutoScroll(1);
        }
        else
        {
            AutoScroll(currLevel);
        }
    }

    /// <summary>
    /// Index is 1-based like the levels. The panel springs to the negated local x of the matching
    /// row so that row sits at the panel origin; an index past the list moves nothing.
    /// </summary>
    void AutoScroll(int index)
    {
        int i = 1;
        foreach (var temp in listObject)
        { 
            if (i == index)
            {
                float x = temp.transform.localPosition.x * (-1);
                SpringPanel.Begin(scrollView.gameObject, new Vector3(x, 0f, 0f), 20f);
            }
            i++;
        }
    }

    public override void OnClose()
    {

    }
}
