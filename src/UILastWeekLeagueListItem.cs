/*
 * Fills one recycled row of last week's league list with the thumbnail, flag, name, score,
 * greeting and rank, using its own background sprites for the player's row. The scroll view reuses
 * rows, so InitListItem overwrites every field and restarts the thumbnail download. While the list
 * is still coasting, the download waits in DelayThumbnail. A click on another player's row is
 * passed to the owning popup; a click on the player's own row shows a notice instead.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Marlboro.DivisionLeague;
using Marlboro.StringTable;
using Marlboro.Xml;

public class UILastWeekLeagueListItem : MonoBehaviour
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
	private UIGloveSlotData _uiGearData;

	private TCRankingProfile _rankData;
	public TCRankingProfile rankData
	{
		get
		{
			return _rankData;
		}
	}

	private UIPopupActivity _panel;
	private UIRecyclingScrollView _targetScrollView;

	Coroutine _delayThumbnail;

	int _logIndex = 0;

	/// <summary>
	/// Waits until the scroll momentum ends, then a further 0.25 seconds, so rows that fly past
	/// during a fling do not each start a download.
	/// </summary>
	IEnumerator DelayThumbnail()
	{
		while (_targetScrollView != null && _targetScrollView.isMomentum)
			yield return null;
		yield return new WaitForSeconds(0.25f);
		_thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
	}

	public void InitListItem(TCRankingProfile profile, UIPopupActivity panel, UIRecyclingScrollView scrollView, int index)
	{
		// The first bind skips the download here; OnCreateCompleted starts it instead.
		bool firstCreate = _rankData == null;
		_rankData = profile;
		_targetScrollView = scrollView;
		_panel = panel;
		_logIndex = index;
		
		if (!firstCreate)
		{
			// Stops coroutines left running under these names for the previous profile, so they
			// cannot finish onto this row.
			StopCoroutine("DownloadUITexture");
			if (_delayThumbnail != null)
			{
				StopCoroutine("DelayThumbnail");
				_delayThumbnail = null;
			}

			// The default thumbnail shows until the new image arrives.
			_thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
			if (!scrollView.isMomentum)
				_thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
			else
				_delayThumbnail = StartCoroutine("DelayThumbnail");
		}


		_countryImage.SetFlagImage(_rankData.Country);
		_userName.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _rankData.DisplayName);
		_score.text = StringTable.Instance.Format("Popup_ChampionLeagueRank_SocialGraph_ScoreColor", _rankData.Score.ToString("n0"));
		RefreshReply();

		// Ranks 1–3 get a frame sprite named with the rank number; rank 4 and below hide it.
		if (4 > _rankData.Rank)
		{
			_profileBackSprite.cachedGameObject.SetActive(true);
			_profileBackSprite.spriteName = string.Format("TCH_CommonGUI_ico_{0}", _rankData.Rank);
		}
		else
		{
			_profileBackSprite.cachedGameObject.SetActive(false);
		}

		TCImageButton button = GetComponent<TCImageButton>();
		
		// The player's own row is found by member index, and its greeting comes from local player
		// data rather than from the ranking entry.
		if (profile.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
		{
			_background.spriteName = "TCH_CommonGUI_btn_frm_MyList_on";
			if (button != null)
			{
				button.normalSprite = "TCH_CommonGUI_btn_frm_MyList_on";
				button.pressedSprite = "TCH_CommonGUI_btn_frm_MyList_down";
			}
			
			_reply.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", MonoSingleton<PCDataManager>.instance.Reply);
		}
		else
		{
			_background.spriteName = "TCH_CommonGUI_btn_frm_UserList_on";
			if (button != null)
			{
				button.normalSprite = "TCH_CommonGUI_btn_frm_UserList_on";
				button.pressedSprite = "TCH_CommonGUI_btn_frm_UserList_down";
			}
			_reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
		}

		string igrSpriteName = Constants.GetRankingIconName(_rankData.Rank);

		// The top three show an icon and no number. From rank 4 on, the number is printed through
		// the ranking format, so rank 12 shows as text containing 12.
		if (_rankData.Rank > 3)
		{
			_rankIcon.cachedGameObject.SetActive(false);
			_rank.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_Ranking", _rankData.Rank.ToString());
		}
		else
		{
			_rankIcon.cachedGameObject.SetActive(true);
			_rankIcon.spriteName = igrSpriteName;
			_rank.text = string.Empty;
		}
	}

	void InitUIGlove()
	{

	}

	public void OnCreateCompleted()
	{
		_thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
	}

	/// <summary>
	/// Picks the greeting source the same way as InitListItem: the local player's reply for their
	/// own row, the entry's reply otherwise.
	/// </summary>
	public void RefreshReply()
	{
		if (_rankData.MemberIdx == MonoSingleton<PCDataManager>.instance.MEMBER_IDX)
		{
			_reply.text = StringTable.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", MonoSingleton<PCDataManager>.instance.Reply);
		}
		else
		{
			_reply.text = _rankData.Reply.GetReplyString("Popup_CommonRank_SocialGraph_GreetingColor");
		}
	}

	public void OnClickGloveDetail()
	{
	
	}

	public void OnUserClick()
	{
		// The player's own profile cannot be opened here, so a common popup explains this, and its
		// callback does nothing.
		if (MonoSingleton<PCDataManager>.instance.MEMBER_IDX == _rankData.MemberIdx)
		{
			string Title = StringTable.Instance.GetItem("Popup_CannotShowMyProfile_Title");
			string Message = StringTable.Instance.GetItem("Popup_CannotShowMyProfile_Desc");
			UIPopupUtil.ShowCommonPopup(Title, Message, true, () => { });
		}
		else
		{
			// SendMessage reaches the popup's OnUserClick(long) by name, and that method applies
			// its own scroll check.
			if (_panel != null)
				_panel.SendMessage("OnUserClick", _rankData.MemberIdx);
		}
	}
}
