/*
 * Fills the reward scroll with tier trophies sorted in ascending order. It highlights the slot for
 * the player's tier grade and springs the scroll view to that slot.
 */
using System;
using System.Collections.Generic;
using Marlboro;
using Marlboro.MatchRound;
using Marlboro.Xml;
using UnityEngine;


public class RewardScrollPopup : UIPopupActivity
{
    [SerializeField] 
    private List<UIRewardScrollItem> listObject;

    [SerializeField]    
    private UIScrollView scrollView;

    public override void OnCreate(Intent it)
    {
        List<TierData> tierDataList = TierTable.Instance.TierList;
        if (tierDataList == null)
            return;

        List<TierData> sortedTirerData = new List<TierData>();
        sortedTirerData.AddRange(tierDataList);
        // Sorting ascending by trophy count means slot 0 holds the lowest tier.
        sortedTirerData.Sort(Compare);
        int cnt = 0;
        foreach (TierData data in sortedTirerData)
        {
            // Tiers beyond the number of slots are skipped.
            if (cnt >= listObject.Count)
                continue;
            
            UIRewardScrollItem rewardScollItm = listObject[cnt];
            if (rewardScollItm != null)
            {
                rewardScollItm.SetLabelTrophy(data.TierTrophy);
                SetBackGround(rewardScollItm, cnt);
                cnt += 1;
            }
        }
        AutoScroll(MonoSingleton<DivisionLeagueManager>.instance.myTierGrade);
    }

    void SetBackGround(UIRewardScrollItem scrollItem, int index)
    {
        // The grade is 1-based, so grade 1 highlights slot index 0.
        if (MonoSingleton<DivisionLeagueManager>.instance.myTierGrade == index+1)
        {
            scrollItem.SetBackGround(true);
        }
    }


    void AutoScroll(int index)
    {
        int nCount = 1;
        foreach (UIRewardScrollItem scrollItem in listObject)
        {
            // Matches against the 1-based position, so grade 3 targets the third slot. The view
            // springs to that slot's negated x so it moves into view.
            if (nCount == index)
            {
                float destX = scrollItem.transform.localPosition.x * -1;
                SpringPanel.Begin(scrollView.gameObject, new Vector3(destX, 0, 0), 20);
            }
                nCount++;
        }   
    }

    int Compare(TierData a, TierData b)
    {
        return a.TierTrophy.CompareTo(b.TierTrophy);
    }

    public override void OnClose()
    {

    }
}
