/*
 * Builds the clan member tab's list from ClanManager when the panel opens. Each member is copied
 * into a ClanMemberInfoSort whose order is the member's donation points, or 9999999 for the clan
 * master. The list is sorted by order from high to low. The recycling scroll view then asks
 * OnScrolling to fill each visible row by index from that sorted list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.Clan;
using Marlboro;

/// <summary>
/// Member info with an extra sort key; it exists only so the tab can rank members without changing
/// the manager's records.
/// </summary>
public class ClanMemberInfoSort : ClanMemberInfo
{
    public int order;
}

public class UIClanMemberTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;
    private List<ClanMemberInfoSort> _list = new List<ClanMemberInfoSort>();

    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
        ClanManager cm = MonoSingleton<ClanManager>.instance;
        // The list is rebuilt from scratch on every panel entry, so it reflects the manager's
        // current members.
        _list.Clear();

        for (int i = 0; i < cm.clanMemberList.Count; i++)
        {
            var clanInfo = new ClanMemberInfoSort();
            clanInfo.CONTRIBUTION_POINT = cm.clanMemberList[i].CONTRIBUTION_POINT;
            clanInfo.Country = cm.clanMemberList[i].Country;
            clanInfo.DONATION_POINT = cm.clanMemberList[i].DONATION_POINT;
            clanInfo.order = cm.clanMemberList[i].DONATION_POINT;
            clanInfo.Introduction = cm.clanMemberList[i].Introduction;
            clanInfo.LastDonationTime = cm.clanMemberList[i].LastDonationTime;
            clanInfo.LastPlayTime = cm.clanMemberList[i].LastPlayTime;
            clanInfo.MemberIdx = cm.clanMemberList[i].MemberIdx;

            if(cm.clanMemberList[i].MemberIdx == cm.clanInfo.MasterMemberIdx)//if master
            {
                // The master is forced to the top: 9999999 sorts ahead of any donation total below
                // it. For example, a master with 50 points comes before a member with 800.
                clanInfo.order = 9999999;
            }
            clanInfo.Name = cm.clanMemberList[i].Name;
            clanInfo.Position = cm.clanMemberList[i].Position;
            clanInfo.SCORE = cm.clanMemberList[i].SCORE;
            clanInfo.ThumbnailUrl = cm.clanMemberList[i].ThumbnailUrl;
            clanInfo.TIER_DATA = cm.clanMemberList[i].TIER_DATA; 
            _list.Add(clanInfo);
        }

        _list.Sort(ListSort);

        if (_list != null)
        {
            _scrollView.Initialization(_list.Count, OnScrolling);
        }
        else
        {
            _scrollView.Initialization(0, null);
        }
    }

    private int ListSort(ClanMemberInfoSort a, ClanMemberInfoSort b)
    {
        // b is compared with a, which gives a descending order. For orders 800 and 120, the
        // comparison returns a positive value when a is 120, so 800 comes first.
        return b.order.CompareTo(a.order);
    }

    public override void OnLeavePanel()
    {
    }

    /// <summary>
    /// The index is a position in the sorted _list, not in ClanManager's original member list.
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<UIClanMemberListItem>();
        if (listItem == null)
        {
            return;
        }

        var info = _list[index];
        listItem.SetClanInfo(info, OnUserProfile);
    }

    private void OnUserProfile(UIClanMemberListItem selected)
    {
        if (selected == null)
        {
            return;
        }
    }
}
