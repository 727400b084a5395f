/*
 * Fills one reusable ranking row from a ranking profile and sends clicks on to the owning tab
 * panel. InitListItem is called each time a row is filled. On the first call the picture download
 * is left to OnCreateCompleted. On later calls pending picture work is cancelled, the default
 * picture is shown, and the new picture is requested at once or, through DelayThumbnail, after the
 * scroll view stops coasting. Both click handlers record the member index as the panel's selected
 * item, then call the panel by SendMessage.
 */
using Marlboro;
using System.Collections;
using System.Collections.Generic;
using Marlboro.MatchBot;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIChampionLeagueListItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _thumbnail;

    [SerializeField]
    private UISprite _countryImage;

    [SerializeField]
    private UILabel _userName;

    [SerializeField]
    private UILabel _score;

    [SerializeField]
    private UILabel _reply;

    [SerializeField]
    private UISprite _rankIcon;

    [SerializeField]
    private UILabel _rank;

    [SerializeField]
    private UISprite _background;

    [SerializeField]
    private UISprite _profileBackSprite;

    [SerializeField]
    private TCImageButton _rankerMatchButton;

    [SerializeField]
    private UIGloveSlotData _uiGearData;

    private MatchUserProfile matchUserProfile;

    private TCRankingProfile _rankData;

    private UITabPanel _panel;

    private UIRecyclingScrollView _targetScrollView;

    private Coroutine _delayThumbnail;

    private int _logIndex;

    public TCRankingProfile rankData
    {
	get { return _rankData; }
    }

    /// <summary>
    /// Waits for as long as the scroll view keeps momentum, then a further 0.25 seconds, before
    /// requesting the picture. A row reused again in the meantime stops this coroutine in
    /// InitListItem, so only its latest profile is requested.
    /// </summary>
    private IEnumerator DelayThumbnail()
    {
	while (_targetScrollView != null && _targetScrollView.isMomentum)
	    yield return null;

	yield return new WaitForSeconds(0.25f);
	_thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
    }

    public void InitListItem(TCRankingProfile profile, UITabPanel panel, UIRecyclingScrollView scrollView, bool showRankerMatch, bool disableRankerMatch, int index)
    {
	// True only on a row's first fill, since _rankData stays null until then.
	bool isFirst = _rankData == null;

	_rankData = profile;
	_targetScrollView = scrollView;
	_panel = panel;
	_logIndex = index;

	// On a refill the row still shows the previous player's picture, so earlier requests are
	// stopped and the default picture covers the gap.
	if (isFirst == false)
	{
	    StopCoroutine("DownloadUITexture");

	    if (_delayThumbnail != null)
	    {
		// Stopping by name matches the string form used to start this coroutine below.
		StopCoroutine("DelayThumbnail");
		_delayThumbnail = null;
	    }

	    _thumbnail.mainTexture = Constants.instance.defaultThumbnail;
	    if (scrollView.isMomentum == false)
		_thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
	    else
		_delayThumbnail = StartCoroutine("DelayThumbnail");
	}

	_countryImage.SetFlagImage(_rankData.Country);

	_userName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _rankData.DisplayName);
	
	_score.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_ChampionLeagueRank_SocialGraph_ScoreColor", _rankData.Score.ToString("n0"));

	RefreshReply();

	// Ranks below 4 get a backdrop sprite named by number, e.g. rank 2 uses "TCH_CommonGUI_ico_2".
	if (4 > _rankData.Rank)
	{
	    _profileBackSprite.cachedGameObject.SetActive(true);
	    _profileBackSprite.spriteName = string.Format("TCH_CommonGUI_ico_{0}", _rankData.Rank);
	}
	else
	{
	    _profileBackSprite.cachedGameObject.SetActive(false);
	}


	_rankerMatchButton.gameObject.SetActive(showRankerMatch);
	if (showRankerMatch)
	    RankerMatchButtonDisabled(disableRankerMatch);


	// The row's own button, if it has one, gets the same frame as the background, so the pressed
	// state matches the owner's or another player's style.
	TCImageButton component = GetComponent<TCImageButton>();
	if (profile.MemberIdx == PCDataManager.instance.MEMBER_IDX)
	{
	    _background.spriteName = "TCH_CommonGUI_btn_frm_MyList_on";
	    if ((component != null))
	    {
		component.normalSprite = "TCH_CommonGUI_btn_frm_MyList_on";
		component.pressedSprite = "TCH_CommonGUI_btn_frm_MyList_down";
	    }

	    _reply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", PCDataManager.instance.Reply);
	}
	else
	{
	    _background.spriteName = "TCH_CommonGUI_btn_frm_UserList_on";
	    if ((component != null))
	    {
		component.normalSprite = "TCH_CommonGUI_btn_frm_UserList_on";
		component.pressedSprite = "TCH_CommonGUI_btn_frm_UserList_down";
	    }

	    _reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
	}

	string name = Constants.GetRankingIconName(_rankData.Rank);
	// Ranks above 3 show a localized rank number and hide the icon. Ranks 1 to 3 show the icon and
	// clear the text.
	if (_rankData.Rank > 3)
	{
	    _rankIcon.cachedGameObject.SetActive(false);
	    _rank.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_Ranking", _rankData.Rank);
	}
	else
	{
	    _rankIcon.cachedGameObject.SetActive(true);
	    _rankIcon.spriteName = name;
	    _rank.text = string.Empty;
	}
    }

    private void InitUIGlove()
    {
    }

    /// <summary>
    /// Requests the picture without the momentum check, and InitListItem must have set _rankData
    /// first.
    /// </summary>
    public void OnCreateCompleted()
    {
	_thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
    }

    /// <summary>
    /// The player's own row reads the greeting kept in PCDataManager rather than the one in the
    /// ranking data, so a greeting changed after the ranking was loaded still shows.
    /// </summary>
    public void RefreshReply()
    {
	if (_rankData.MemberIdx == PCDataManager.instance.MEMBER_IDX)
	{
	    _reply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", PCDataManager.instance.Reply);    
	}
	else
	{
	    _reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
	}
    }

    public void OnClickGloveDetail()
    {
    }

    /// <summary>
    /// The player's own row only shows a notice that their own profile cannot be opened. Other rows
    /// pass the member index to the panel.
    /// </summary>
    private void OnUserClick()
    {
	if (PCDataManager.instance.MEMBER_IDX == _rankData.MemberIdx)
	{
	    string title = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CannotShowMyProfile_Title");
	    string desc = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_CannotShowMyProfile_Desc");

	    UIPopupUtil.ShowCommonPopup(title, desc, true, () => { });
	}
	else
	{
	    if (_panel != null)
	    {
		_panel.SelectItemIndex = (int)_rankData.MemberIdx;
		_panel.SendMessage("OnUserClick", _rankData.MemberIdx);
	    }
	}
    }

    /// <summary>
    /// Sends the row itself, so the panel can read rankData for the chosen opponent.
    /// </summary>
    public void OnRankerMatchClick()
    {
	if (_panel != null)
	{
	    _panel.SelectItemIndex = (int)_rankData.MemberIdx;
	    _panel.SendMessage("OnRankerMatchClick", this);
	}
    }

    void RankerMatchButtonDisabled(bool isDisabled)
    {
	// When disabled, the button stays visible but cannot be pressed.
	_rankerMatchButton.isEnabled = !isDisabled;
    }
}
