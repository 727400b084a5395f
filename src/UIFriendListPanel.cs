/*
 * Tab panel that shows the friend list, or only resting friends when the check box is ticked, in a
 * recycling scroll view. It also shows the friend point total and the friend-point gacha price.
 * OnEnterPanel restores a saved row index from the parcel, loads the resting-user list, refreshes
 * the header and builds the list once. OnScrolling binds each visible row to the list picked by
 * the check box, and RefreshUI is passed to the rows so that sending points updates the header.
 */
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Constants;
using Marlboro.Friend;
using Marlboro.GameCustomData;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIFriendListPanel : UITabActivity
{
    [SerializeField]
    private UIRecyclingScrollView _scrollView;
    [SerializeField]
    private GameObject _emptyText;
    [SerializeField]
    private UILabel _friendPointLabel;
    [SerializeField]
    private UILabel _price;
    [SerializeField]
    private UICheckBoxButton _checkBtn;

    /// <summary>
    /// Guards InitFriendList, so entering the panel again keeps the current list unless
    /// OnChangeFriendList clears the flag.
    /// </summary>
    private bool friendListInited;
    private List<FriendProfileData> RestUserList;
    /// <summary>
    /// Row index taken from the parcel's SELECT_INDEX, which UIFriendListPopup.Backup saves, so the
    /// list reopens scrolled to the friend last acted on.
    /// </summary>
    private int? selectIndex;

    public override void OnEnterPanel()
    {
        if (!MaldivesFriend.Available)
        {
            _emptyText.SetActive(false);
            return;
        }
        if (Parcel != null && Parcel.Contains("SELECT_INDEX"))
        {
            selectIndex = (int)Parcel["SELECT_INDEX"];
        }
        RestUserList = MaldivesFriend.GetQuiescenceUser();
        RefreshUI();
        InitFriendList();
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {
    }
    void InitFriendList()
    {
        if (friendListInited)
        {
            return;
        }
        // With the rest filter on but no rest list, the panel counts as built and shows no rows.
        if (RestUserList == null && _checkBtn.IsChecked)
        {
            if (_scrollView != null)
            {
                _scrollView.Initialization(0, OnScrolling);
            }
            friendListInited = true;
            return;
        }
        if (_scrollView != null)
        {
            // The length must come from the same list that OnScrolling indexes. Otherwise rows
            // would index past the end of RestUserList or the full friend list.
            var length = _checkBtn.IsChecked ? RestUserList.Count : MaldivesFriend.Count;
            _scrollView.Initialization(length, OnScrolling);
            // Scrolls to the saved index, or to 0 when there is none, and keeps the view within
            // bounds once the scroll ends.
            _scrollView.AutoScroll(GetScrollIndex(), float.MaxValue, () =>
            {
                _scrollView.RestrictWithinBounds(true);
            });
        }
        friendListInited = true;
    }

    /// <summary>
    /// Clears the guard and rebuilds the list from the current check-box state.
    /// </summary>
    void OnChangeFriendList()
    {
        friendListInited = false;
        InitFriendList();
    }

    private void RefreshUI()
    {
        var max = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetFriendPointGachaAvailableCount();
        // The gacha shows as usable only when today's pulls are below the configured maximum and
        // the friend points cover the price. For example, with a maximum of 5 and 5 pulls already
        // used, the PointNone text is shown even with enough points.
        var useGachaPoint = MonoSingleton<PCDataManager>.instance.FriendPointGachCount < max
                            && MonoSingleton<PCDataManager>.instance.FriendPoint >= BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.FRIEND_POINT_GACHA_PRICE];


        // The empty text depends on the total friend count, not on the filtered rest list.
        _emptyText.SetActive(MaldivesFriend.Count <= 0);
        _friendPointLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_FriendsPointRewardGuide_Color", MonoSingleton<PCDataManager>.instance.FriendPoint);
        string priceStr = useGachaPoint ? "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_Point" : "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_PointNone";
        _price.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(priceStr, BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.FRIEND_POINT_GACHA_PRICE]);
    }

    private void OnScrolling(UIRecyclingListItem item, int index)
    {
        var data = item.target.GetComponent<UIFriendListItem>();
        if (data == null)
        {
            return;
        }

        var friendData = _checkBtn.IsChecked ? RestUserList[index] : MaldivesFriend.IndexOf(index);
        if (friendData == null) return;

        data.InitListItem(friendData, _scrollView, RefreshUI, this, index);
    }

    public void OnBuyFriendGacha()
    {
        UIPopupShortcut.OnBuyFriendGacha(RefreshUI);
    }

    private int GetScrollIndex()
    {
        if (!selectIndex.HasValue)
        {
            return 0;
        }
        return selectIndex.Value;
    }
}
