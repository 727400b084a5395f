/*
 * Fills one row of a recycled leaderboard list with a player's thumbnail, country flag, score,
 * name and rank. The same row is reused for different profiles. On reuse it cancels any pending
 * thumbnail load and shows the default thumbnail. It then downloads the new one at once if the
 * scroll view is still, or after scrolling stops plus a quarter second if it is moving. On the
 * first fill no download starts here; OnCreateCompleted starts it. The local player's row gets its
 * own background and name format.
 */
using System;
using System.Collections;
using Marlboro.StringTable;
using UnityEngine;

public class UILeagueClosePopupListItem : MonoBehaviour
{
	//--------------------------------------------------------------------------
	// Serialized Members
	//--------------------------------------------------------------------------

	[SerializeField] private UITexture    _thumbnail;
	[SerializeField] private UISprite     _tier;
	[SerializeField] private UISprite     _countryImage;
	[SerializeField] private UILabel      _userName;
	[SerializeField] private UILabel      _score;
	[SerializeField] private UISprite     _rankIcon;
	[SerializeField] private UILabel      _rank;
	[SerializeField] private UIWidget     _background;
	[SerializeField] private GameObject   _myBackground;
	[SerializeField] private UISprite     _profileBackSprite;
	//--------------------------------------------------------------------------
	// Public Methods
	//--------------------------------------------------------------------------

	public TCRankingProfile            rankData         { get { return _rankData;   } }

	//--------------------------------------------------------------------------
	// Private Members
	//--------------------------------------------------------------------------
	private TCRankingProfile            _rankData;
	private UIPopupActivity             _panel;
	private UIRecyclingScrollView       _targetScrollView;
	private Coroutine                   _delayThumbnail;

	private int                         _logIndex;

	/// <summary>
	/// Waits frame by frame while the list still has momentum, then a further 0.25 seconds of
	/// scaled time, before loading the thumbnail.
	/// </summary>
	private IEnumerator DelayThumbnail() 
    {
        while (_targetScrollView != null && _targetScrollView.isMomentum)
     	{
     		yield return null;
     	}

     	yield return new WaitForSeconds(0.25f);
        _thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
    }

    
    public void InitListItem(TCRankingProfile profile, UIPopupActivity panel, UIRecyclingScrollView scrollView, int index)
    {	
    	// A null profile means this row has never been filled, which decides whether the thumbnail
    	// logic below runs.
    	bool isFirst = _rankData == null;
    	_rankData = profile;
    	_targetScrollView = scrollView;
    	_panel = panel;
		_logIndex = index;

        if ( !isFirst )
        {
            StopCoroutine("DownloadUITexture");
            if (_delayThumbnail != null)
            {
                StopCoroutine("DelayThumbnail");
                _delayThumbnail = null;
            }

            // The default image is set first, so a reused row does not keep the previous player's
            // thumbnail while the new one loads.
            _thumbnail.mainTexture = Constants.instance.defaultThumbnail;
            if (scrollView.isMomentum == false)
            {
                _thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
            }
            else   
            {
                _delayThumbnail = StartCoroutine("DelayThumbnail"); 
            }          
        }

        _countryImage.SetFlagImage(_rankData.Country);

        _score.text = StringTable.Instance.Format("Scene_LeaderBoard_Trophy_Color"/*{0}점*/, _rankData.Score.ToString());

        var btn = GetComponent<TCImageButton>();
        
        if ( profile.MemberIdx == PCDataManager.instance.MEMBER_IDX)
        {
            // Both branches set alpha to 1; only the highlight object and the name format differ.
            _background.alpha  = 1.0f;
            _myBackground.SetActive(true);
            _userName.text     = StringTable.Instance.Format("Popup_WeeklyRewardGuide_MyNickname_Color", _rankData.DisplayName);
        }
        else
        {
            _background.alpha = 1.0f;
            _myBackground.SetActive(false);
            _userName.text    = StringTable.Instance.Format("Popup_WeeklyRewardGuide_OthersNickname_Color", _rankData.DisplayName);
        }
        String rankingIconName = Constants.GetRankingIconName(_rankData.Rank);
        // Ranks of 3 or less show an icon and no text. For example, rank 2 uses the icon name
        // returned for 2, while rank 7 hides the icon and shows formatted rank text.
        if(_rankData.Rank > 3)
		{
			_rankIcon.cachedGameObject.SetActive(false);
            _rank.text = StringTable.Instance.Format("Popup_WeeklyRewardGuide_RankText_Color", _rankData.Rank.ToString());
        }
		else
		{
			_rankIcon.cachedGameObject.SetActive(true);
			_rankIcon.spriteName = rankingIconName;
			_rank.text = string.Empty;
		}
	}

	public void OnCreateCompleted()
    {
        _thumbnail.DownloadTextureEncrypt(this, _rankData.ThumbnailUrl);
    }


}
