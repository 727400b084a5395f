/*
 * Lists the player's defence match log newest first in a recycling scroll view, and shows an empty
 * notice when there are no records. The selected match serial is kept so AutoScroll can bring that
 * row into view once.
 */
using Champion;
using Champion.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDefenseRecordPanel : UIPanelActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;

    [SerializeField]
    private GameObject recordEmptyNotice;

    protected List<Marlboro.MatchRound.MatchLogItem> record_list = null;

    /// <summary>
    /// Set by list item selection and cleared after AutoScroll or an empty selection.
    /// </summary>
    System.Nullable<long> selectedMatchSN;

    public override void OnEnter()
    {
        MonoSingleton<RevengeMatchManager>.instance.RefreshMatchLog(new RevengeMatchManager.OnActionResult((result) =>
        {
            // The manager's list is sorted in place, so its own order changes too.
            record_list = MonoSingleton<RevengeMatchManager>.instance.DefenseLog;
            record_list.Sort(LogItemDataSort);
            RefreshScrollList();

            if (recordEmptyNotice != null)
                recordEmptyNotice.SetActive(record_list.Count == 0);
        }));
    }

    public override void OnExit()
    {
        base.OnExit();

        if (MonoSingleton<RevengeMatchManager>.available == true)
        {
            MonoSingleton<RevengeMatchManager>.instance.OnLeaveDefenseRecord();
        }
    }

    private void AutoScroll()
    {
        if (selectedMatchSN.HasValue == true)
        {
            for (int i = 0; i < record_list.Count; ++i)
            {
                if (selectedMatchSN.Value == record_list[i].MATCH_SN)
                {
                    _scrollView.AutoScroll(i, float.MaxValue, null);
                    break;
                }
            }
            // Cleared whether or not a match was found, so a scroll happens at most once per
            // selection.
            selectedMatchSN = null;
        }
    }

    private int LogItemDataSort(Marlboro.MatchRound.MatchLogItem o1, Marlboro.MatchRound.MatchLogItem o2)
    {
        // Compares o2 with o1, so later dates come first.
        return o2.MATCH_DATE.CompareTo(o1.MATCH_DATE);
    }

    public void RefreshScrollList()
    {
        if (_scrollView == null)
            return;

        var items = GetMatchLogList();
        // With no records the scroll view is hidden and not initialised.
        bool result = (items != null && items.Count > 0);
        _scrollView.gameObject.SetActive(result);

        if (result == false)
            return;

        // Each recycled row is rebuilt from items by index, so the list must not change while the
        // view is in use.
        _scrollView.Initialization(items.Count, (item, index) =>
        {
            UIDefenseRecordListItem revenge_listItem = item.GetComponent<UIDefenseRecordListItem>();
            if (revenge_listItem != null)
                revenge_listItem.Init(items[index], this);
        });
    }

    private List<Marlboro.MatchRound.MatchLogItem> GetMatchLogList()
    {
        return record_list;
    }

    public void OnClickRevengeListCheck()
    {
        RefreshScrollList();
    }

    public void OnSelectListItem(UIDefenseRecordListItem item)
    {
        if (item == null || item.matchLog == null)
        {
            selectedMatchSN = null;
            return;
        }

        selectedMatchSN = item.matchLog.MATCH_SN;
    }
}
