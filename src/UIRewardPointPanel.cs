/*
 * Friend-point tab that shows the player's point total, the friend gacha price and the list of
 * friend-point mails. Entering the tab refreshes the labels and, if no load is in flight, asks
 * MaldivesMailPost for friend-point mail. OnLoadMailResult then fills the recycling scroll view,
 * and OnScrolling binds each visible row to a mail by index. The claim-all button reads every
 * listed mail through the mail post and reloads the list afterwards. _mails holds the list last
 * taken from the mail post and is shared by the scroll callback and the claim button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.Mail;

public class UIRewardPointPanel : UITabActivity {

    [SerializeField] private GameObject _emptyString = null;
    [SerializeField] private UIRecyclingScrollView _scrollview = null;
    [SerializeField] private TCImageButton _allRewardButton = null;
    [SerializeField] private UILabel _descString = null;
	[SerializeField] private UILabel _pointLabel = null;
	[SerializeField] private GameObject _noticeObject = null;
	[SerializeField] private UILabel _price = null;

	/// <summary>
	/// True when no mail request is pending. RefreshMailList clears it and OnLoadMailResult sets it
	/// again, so re-entering the tab during a load starts no second request.
	/// </summary>
	private bool IsLoaded = true;

    private List<MailData> _mails = new List<MailData>();

    public override void OnEnterPanel() {
        // Hidden until a successful load with at least one mail turns it back on.
        _scrollview.gameObject.SetActive(false);
		_descString.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LooterLeagueRank_FriendPointTap_Notice_Default");

		RefreshUI ();

        if (IsLoaded)
        {
            StartCoroutine(RefreshMailList());
        }
    }

    /// <summary>
    /// The claim button stays disabled from here until SettingList finds mails, so it can't act on
    /// a stale list during the load. The request goes out after one fixed-update wait.
    /// </summary>
    private IEnumerator RefreshMailList() {
		IsLoaded = false;
        _allRewardButton.isEnabled = false;
        yield return new WaitForFixedUpdate();

        MaldivesMailPost.Instance.LoadFriendPointMail(OnLoadMailResult);
    }

    private void OnLoadMailResult(MaldivesResult result) {
		IsLoaded = true;
		// The empty state is shown first and only SettingList hides it. A failed load therefore
		// leaves it visible, with the claim button still disabled.
		_emptyString.SetActive (true);
        SettingList(result);
		RefreshUI ();
    }

	/// <summary>
	/// Called on tab entry, after a load and after a gacha purchase, so the point total, notice
	/// badge and price stay current.
	/// </summary>
	private void RefreshUI() {
		SetPointLabel();
		if (MaldivesMailPost.Available) {
			// The badge is updated only when the mail post is available. Otherwise it keeps its
			// last state.
			_noticeObject.SetActive(MaldivesMailPost.Instance.FriendPointMailCount > 0);
		}
		int maxGachaCount = Marlboro.Xml.BaseTable<int, Marlboro.GameCustomData.GameCustomData, Marlboro.GameCustomData.GameCustomContainer, Marlboro.GameCustomData.GameCustomTable>.Instance.GetFriendPointGachaAvailableCount ();
		// The gacha is available only when both hold: the player's gacha count is below the
		// table's allowed count, and the points cover the exchange cost. For example, with a cost
		// of 100, 150 points and 2 of 5 uses made, the enabled label is chosen.
		bool isEnabledGacha = MonoSingleton<PCDataManager>.instance.FriendPointGachCount < maxGachaCount && MonoSingleton<PCDataManager>.instance.FriendPoint >= Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.X_CHANGE_FRIEND_POINT_TO_FRIENDS_GACHATICKET];
		var term = isEnabledGacha ? "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_Point" : "Popup_LooterLeagueRank_RankTap_Button_FriendGacha_PointNone";
		// Both label terms are formatted with the same cost. Only the wording changes.
		_price.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format(term, Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Items[Marlboro.Constants.ConstantsType.X_CHANGE_FRIEND_POINT_TO_FRIENDS_GACHATICKET]);
	}

	private void SetPointLabel() {
		_pointLabel.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format ("Popup_LooterLeagueRank_FriendsPointRewardGuide_Color", MonoSingleton<PCDataManager>.instance.FriendPoint);
	}

	/// <summary>
	/// A null, failed or unavailable result returns at once and leaves the list and labels as they
	/// were.
	/// </summary>
	private void SettingList(MaldivesResult result) {
		if (result == null || !result.isSuccess || !MaldivesMailPost.Available) {
			return;
		}

		if (_mails != null)
		{
			_mails.Clear();
		}

		// From here the panel uses the mail post's own friend-point list, not a copy of it.
		_mails = MaldivesMailPost.Instance.FriendPointMailList;

		if (_mails == null || _mails.Count == 0) {
			_descString.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LooterLeagueRank_FriendPointTap_Notice_Default");
            _scrollview.gameObject.SetActive(false);
			return;
        } 
		
		_scrollview.gameObject.SetActive(true);

		if (_mails == null || _mails.Count <= 0)
		{
			_descString.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LooterLeagueRank_FriendPointTap_Notice_Default");
            _scrollview.gameObject.SetActive(false);

            return;
        }

        _allRewardButton.isEnabled = true;
        // The notice text carries the number of mails waiting.
        _descString.text = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_LooterLeagueRank_FriendPointTap_Notice", _mails.Count);
		// The scroll view gets the row count and calls OnScrolling with an index to bind each row
		// it shows.
		_scrollview.Initialization(_mails.Count, OnScrolling);
		_emptyString.SetActive (false);
	}

	private void OnScrolling(UIRecyclingListItem item, int index) {
		// Indexes past the current list are ignored, since the list can shrink after a reload
		// while old rows are still bound.
		if (_mails.Count <= index)
		{
			return;
		}

		var listItem = item.target.GetComponent<UIFriendPointMailListItem>();
		if(listItem != null) {
			listItem.CreateMailItem(_mails[index], _scrollview);
		}
	}

    /// <summary>
    /// Starts a reload and scrolls back to the top, so the new list isn't shown at an old offset.
    /// </summary>
    private void Refresh() {
		StartCoroutine(RefreshMailList());
        _scrollview.GetComponent<UIRecyclingScrollView>().ResetPosition();
    }

    /// <summary>
    /// Ignored with no mails or while the button is disabled.
    /// </summary>
    public void OnClickButton() {
		if (_mails == null
            || _mails.Count <= 0) {
            return;
        }
			
		if (!_allRewardButton.isEnabled) {
			return;
		}

		// Disabling before the request blocks repeat taps. The reload started in the callback
		// enables the button again only if mails remain.
		_allRewardButton.isEnabled = false;
		MaldivesMailPost.Instance.ReadAllMail(_mails, (result, readList, rewardList, profile) => {
			// The list is reloaded whether or not the request succeeded. A failure also shows the
			// server error popup.
			if (!result.isSuccess) {
				UIPopupShortcut.CreateServerRequestFailed(result);
			}
			Refresh();
		});
    }

	public void OnBuyFriendGacha() {
		// RefreshUI is passed as the callback, so points and price update after the purchase.
		UIPopupShortcut.OnBuyFriendGacha (RefreshUI);
	}

	public override void OnLeavePanel() {

    }

    public override void OnClose() {
	}
}
