/*
 * Lists the clan's pending join requests in a recycling scroll view and keeps the member counter
 * and the parent panel's waiting count up to date. On entry it asks ClanManager for the received
 * requests; the callback stores them in _list, rebuilds the rows through OnRefresh, which fills
 * each visible row in OnScrolling, and scrolls to the BEFORE_MEMBER's row. DeleteItem removes one
 * request from ClanManager's shared list and then points _list at that same list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.StringTable;
using Marlboro.Clan;
using Marlboro.Rewards;
using Marlboro.Xml;
using Marlboro.GameCustomData;
using Marlboro.Gacha;
using Marlboro.Constants;

public class UIClanManagementWaitTab : UITabActivity
{
    const int VisibleItemCount = 4;

    [SerializeField]
    UIRecyclingScrollView _scrollView;

    List<ClanJoinHistoryInfo> _list;

    [SerializeField]
    UIClanManagementPanel _parent;

    [SerializeField]
    UILabelHelper _memberCountLabel;

    /// <summary>
    /// Member index read from the Parcel's BEFORE_MEMBER entry; the row holding this member's
    /// request is the one scrolled to on entry.
    /// </summary>
    long _beforeMemberIdx;

    public override void OnEnterPanel()
    {
        _beforeMemberIdx = (long)Parcel["BEFORE_MEMBER"];

        int MaxCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
        _memberCountLabel.DoRefresh(MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, MaxCount);

        // The reply replaces _list and redraws the counter, because the member count may have
        // changed since entry, then scrolls to the BEFORE_MEMBER's request in the new rows.
        MonoSingleton<ClanManager>.instance.GetClanJoinRecvList((MaldivesUnity.MaldivesResult result, List<ClanJoinHistoryInfo> joinList) =>
            {
                _list = joinList;
                _parent.OnRefreshWaitUserCount(_list.Count);
                MaxCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
                _memberCountLabel.DoRefresh(MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, MaxCount);
                OnRefresh();
                // Index stays 0 when no request matches, and 0 also means no scrolling below.
                int index = 0;
                for(int i = 0; _list != null && i < _list.Count; i++)
                {
                    if(_list[i].FromMemberIdx == _beforeMemberIdx)
                    {
                        index = i;
                        break;
                    }
                }

                // Visible rows are the panel's clip height divided by the cell height, both truncated to
                // int, e.g. 400 / 100 gives 4; without a UIPanel the constant 4 is used.
                int cnt = VisibleItemCount;
                UIPanel panel = _scrollView.GetComponent<UIPanel>();
                if (panel != null)
                    cnt = (int)panel.clipRange.w / (int)_scrollView.cellHeight;
                // Scrolls only when the list overflows the view and the target isn't already the first
                // row.
                if(_list != null && _list.Count > cnt)
                {
                    if(index != 0)
                    {
                        _scrollView.MoveTo(index);
                    }
                }
            });
    }

    public void DeleteItem(long memberIdx)
    {
        foreach(var v in MonoSingleton<ClanManager>.instance.clanJoinReqList)
        {
            if(v.FromMemberIdx == memberIdx)
            {
                // Breaking right after Remove is required, since advancing a foreach over a List
                // after changing it throws InvalidOperationException; only the first matching
                // request is removed.
                MonoSingleton<ClanManager>.instance.clanJoinReqList.Remove(v);
                break;
            }
        }

        // _list now refers to the manager's list itself, so OnScrolling reads the same entries.
        _list = MonoSingleton<ClanManager>.instance.clanJoinReqList;
        _parent.OnRefreshWaitUserCount(_list.Count);
        int MaxCount = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetClanMemberMaxCount();
        _memberCountLabel.DoRefresh(MonoSingleton<ClanManager>.instance.clanInfo.MemberCount, MaxCount);
    }

    public override void OnRefresh()
    {
        int count = 0;
        if (_list != null)
            count = _list.Count;

        _scrollView.Initialization(count, OnScrolling);
        // With fewer than four rows the list snaps back to the top.
        if (count < VisibleItemCount)
        {
            _scrollView.ResetFirstPosition();
        }
    }

    public override void OnClose()
    {

    }

    public override void OnLeavePanel()
    {

    }

    void OnScrolling(UIRecyclingListItem item, int index)
    {
        var box = item.GetComponent<UIClanManagementWaitItem>();
        if (box == null)
            return;

        ClanJoinHistoryInfo data = _list[index];
        box.Init(data, this);
    }
}
