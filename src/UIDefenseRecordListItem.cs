/*
 * Fills one row of the defense record list from a MatchLogItem and handles the row's buttons. Init
 * stores the log and the owning UIDefenseRecordPanel. Each Init step then reads that log to set
 * the profile, result, score, elapsed time, round time and button states. Each click handler first
 * reports the row to the panel as selected, then starts a revenge match, a replay download or a
 * profile view. The revenge and replay paths both end by asking the panel to rebuild its scroll
 * list.
 */
using Champion;
using Champion.UI;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Constants;
using Marlboro.MatchRound;
using Marlboro.Replay;
using Marlboro.StringTable;
using Marlboro.Xml;
using System.Collections.Generic;
using UnityEngine;

public class UIDefenseRecordListItem : MonoBehaviour, Champion.IResponse
{
    [Header("User Info")]
    [SerializeField] protected UITexture socialTexture;
    [SerializeField] protected UISprite flagSprite;
    [SerializeField] protected UILabelHelper nameLabel;

    [Header("Match Info")]
    [SerializeField] private UILabelHelper labelScore;
    [SerializeField] protected GameObject _win;
    [SerializeField] protected GameObject _lose;
    [SerializeField] private UILabelHelper labelRoundTimeWin;
    [SerializeField] private UILabelHelper labelRoundTimeLose;
    [SerializeField] protected UILabelHelper labelMatchDate;
    [SerializeField] protected UILabelHelper labelMatchType;

    [Header("Buttons")]
    [SerializeField] protected UIButton _revengeButton;
    [SerializeField] protected UILabel _revengeBtnLabel;
    [SerializeField] private UIButton _shieldButton;
    [SerializeField] private UICustomButton _replayButton;

    [SerializeField] private UIToggle toggleNew;


    public MatchLogItem matchLog { get; private set; }

    private UIDefenseRecordPanel _parent;

    /// <summary>
    /// Must run before any click handler, because they all read matchLog and _parent. The Init
    /// steps only read the stored log, so each is independent of the others.
    /// </summary>
    public void Init( MatchLogItem logItem, UIDefenseRecordPanel parent )
    {
        matchLog = logItem;
        _parent = parent;

        InitUserInfo();
        InitMatchInfo();
        InitRoundTime();
        InitRevengeButton();
        InitReplayButton();
    }

    /// <summary>
    /// Replay is offered only while the match is younger than the REPLAY_EXPIRATION_DAYS constant
    /// and the log has a replay URL. Age is checked first, so an expired match shows the time-over
    /// message even when its URL is missing. Example: with 7 days, a match 7.2 days old is
    /// disabled, while one 6.9 days old that has a URL is enabled.
    /// </summary>
    private void InitReplayButton()
    {
        double replay_expireDays = BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get( ConstantsType.REPLAY_EXPIRATION_DAYS );

        // 1. 리플레이 요청 가능한 날짜인지..
        if ((Constants.UTCNow - matchLog.MATCH_DATE).TotalDays >= replay_expireDays)
        {
            _replayButton.isEnabled = false;
            _replayButton.SetDisable( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "FeedbackToast_ReplayFail_PlayTimeOver" ) );
        }
        // 2. 서버에 파일이 있는지..
        else if (string.IsNullOrEmpty( matchLog.Replay_Url ))
        {
            _replayButton.isEnabled = false;
            _replayButton.SetDisable( BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "FeedbackToast_ReplayFail_NoneURL" ) );
        }
        // 3. 정상적으로 호출 가능함
        else
        {
            _replayButton.isEnabled = true;
        }
    }

    /// <summary>
    /// A protected log swaps the revenge button for the shield button. CanRevenge separately
    /// decides whether the revenge button is clickable and which of two label strings it carries.
    /// </summary>
    private void InitRevengeButton()
    {
        bool isProtecting = matchLog.IsProtecting( CommonUtil.UTCNow );
        bool canRevenge = matchLog.CanRevenge();

        if (_revengeButton != null)
        {
            _revengeButton.gameObject.SetActive( !isProtecting );
            _revengeButton.isEnabled = canRevenge;
        }

        if (_shieldButton != null)
        {
            _shieldButton.gameObject.SetActive( isProtecting );
        }

        if (_revengeBtnLabel != null)
        {
            string stringId = (canRevenge == true) ?
                "Popup_DefenseRecord_RecordSlot_Button_Revenge" :
                "Popup_DefenseRecord_RecordSlot_Button_RevengeEnd";

            _revengeBtnLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( stringId );
        }
    }

    private void InitUserInfo()
    {
        // A failed download falls back to the shared default thumbnail; on success the callback
        // does nothing here.
        socialTexture.DownloadTextureEncrypt( this, matchLog.Profile_ImgURL,
            ( MaldivesUnity.MaldivesResult result, Texture2D texture ) =>
            {
                if (result.isSuccess == false)
                {
                    socialTexture.mainTexture = Constants.instance.defaultThumbnail;
                }
            } );

        flagSprite.SetFlagImage( matchLog.Country );

        if (nameLabel != null)
        {
            nameLabel.DoRefresh( matchLog.MemberName );
        }
    }

    private void InitMatchInfo()
    {
        if (matchLog == null)
            return;

        if (labelMatchDate != null)
        {
            // Shows the time elapsed since the match, formatted down to minutes, rather than the
            // match date itself.
            string day = (Constants.UTCNow - matchLog.MATCH_DATE).ToString( StringTimeType.ToMinute );
            labelMatchDate.DoRefresh( day );
        }

        if (_win != null)
        {
            _win.SetActive( matchLog.WIN == true );
        }

        if (_lose != null)
        {
            _lose.SetActive( matchLog.WIN == false );
        }

        if (labelScore != null)
        {
            labelScore.DoRefresh( matchLog.LEADER_SCORE );
        }

        if (labelMatchType != null)
        {
            // The label id is built from MODE_TYPE. A mode with no string entry leaves the label
            // blank instead of showing a missing key.
            string typeId   = string.Format( "Popup_NewsDefense_RecordList_MatchKind_{0}", matchLog.MODE_TYPE );
            string typeText = string.Empty;

            if (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.IsExist( typeId ) == true)
            { 
                typeText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( typeId );
            }

            labelMatchType.DoRefresh( typeText );
        }

        if (toggleNew != null)
        {
            toggleNew.value = MonoSingleton<RevengeMatchManager>.instance.IsNewMatchLog( matchLog );
        }
    }

    /// <summary>
    /// Splits the total played seconds into a one-based round and the seconds into that round.
    /// Example: with 180-second rounds and 400 played seconds, the round is 400/180+1 = 3 and the
    /// seconds are 400%180 = 40. A time past the last round is clamped to the final round at full
    /// length, so with 3 rounds, 560 seconds gives round 4, which becomes round 3 at 180 seconds.
    /// </summary>
    private void InitRoundTime()
    {
        int singleRoundTime = (int)Constants.instance.roundTime;
        int currentRound    = (matchLog.PLAYED_ROUND_TIME / singleRoundTime) + 1;
        int currentSeconds  = matchLog.PLAYED_ROUND_TIME % singleRoundTime;
        bool isOverRoundTime = currentRound > Constants.instance.roundCount;

        if (isOverRoundTime == true)
        {
            currentRound   = Constants.instance.roundCount;
            currentSeconds = singleRoundTime;
        }

        // Only the label for the shown result, win or lose, receives the time.
        var targetLabel = (matchLog.WIN == true) ? labelRoundTimeWin : labelRoundTimeLose;

        if (targetLabel != null)
        {
            targetLabel.DoRefresh( currentRound, currentSeconds );
        }
    }

    /// <summary>
    /// The parent is notified before the match starts. When the revenge callback runs, the button
    /// is disabled at once and the log is refreshed for this member and match. Only a successful
    /// refresh rebuilds the list.
    /// </summary>
    public void OnRevengeClick()
    {
        Notify();
        MonoSingleton<RevengeMatchManager>.instance.OnRevengeMatch( matchLog, null, delegate
        {
            if (_revengeButton != null)
            {
                _revengeButton.isEnabled = false;
            }

            MonoSingleton<RevengeMatchManager>.instance.RefreshRevengeMatchLog( 
                MonoSingleton<PCDataManager>.instance.MEMBER_IDX, matchLog.MATCH_SN, ( result ) =>
            {
                if (result.isSuccess == true)
                {
                    _parent.RefreshScrollList();
                }
            } );
        } );
    }

    public void OnReplayClick()
    {
        if (matchLog == null)
            return;

        Notify();
        // Registers this row with the wait indicator while the replay loads. The callback removes
        // it and rebuilds the list whatever the load result.
        UIWaitResponse.instance.Add( this );

        MonoSingleton<ReplayManager>.instance.LoadReplayData( matchLog, delegate ( MaldivesUnity.MaldivesResult result, ReplayVideo videoTape )
        {
            UIWaitResponse.instance.Remove( this );

            _parent.RefreshScrollList();
        } );
    }

    public void OnProfileClick()
    {
        Notify();
        UIPanelManager.ShowProfilePanel(matchLog.TARGET_MEMBER_IDX);
    }

    void Notify()
    {
        if (_parent != null)
            _parent.OnSelectListItem( this );
    }

    public void OnDisableReplayClick()
    {
        UIPopupUtil.ShowCommonPopup(
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_NoneReplayInfo_Title" ),
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem( "Popup_NoneReplayInfo_Desc" )
            );
    }
}
