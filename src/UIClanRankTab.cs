/*
 * Shows the clan leaderboard in a recycling scroll view. Entering the panel calls Init, which
 * requests the leaderboard from ClanManager only while no list has been cached. The callback
 * caches the list, sizes the scroll view, and shows either the list or the empty-result label.
 */
using System.Collections.Generic;
using UnityEngine;
using Marlboro;
using Marlboro.Clan;
using MaldivesUnity;

public class UIClanRankTab : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;
    [SerializeField]
    private UILabel _searchResultLabel;

    private List<ClanInfo> _clanRankList = null;

    public void Init()
    {
        // Once a list has been cached, later entries reuse it without a new request.
        if (_clanRankList == null)
        {
            MonoSingleton<ClanManager>.instance.RequestClanLeaderBoard(OnClanLeaderBoard);
        }
    }

    public void OnClanLeaderBoard(MaldivesResult result, List<ClanInfo> clanList)
    {
        if (result.isSuccess)
        {
            _clanRankList = clanList;
            // The scroll view is initialized even for an empty list, so a count of zero clears it
            // before the empty label is shown.
            _scrollView.Initialization(_clanRankList.Count, OnScrolling);

            // A failed result changes nothing, and _clanRankList stays null, so the next entry
            // requests again.
            if (_clanRankList.Count == 0)
            {
                ShowNoClan();
            }
            else
            {
                ShowClanList();
            }
        }
    }

    /// <summary>
    /// Rows are filled by index from the cached list, with no click callback.
    /// </summary>
    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        var listItem = item.GetComponent<UIClanRankListItem>();
        if (listItem == null)
        {
            return;
        }
        var info = _clanRankList[index];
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

    public override void OnClose()
    {
    }

    public override void OnEnterPanel()
    {
        Init();
    }

    public override void OnLeavePanel()
    {
    }
}
