/*
 * Fills one reusable invite row from a ChannelUserData and the shared default invite reward, then
 * puts the button in one of four states. Init stores the target, user and scroll view before
 * UpdateCommonData reads them, and the Set methods switch the button on or off and change its
 * label. A tap must pass canInvite and requesting before the confirm popup opens. TryInviteFriend
 * then sends the invite through MaldivesChannelManager. Its callback either maps channel error
 * codes back onto the Set states, or puts the row on cooldown, updates achievements and sends
 * OnInviteSuccess to target.
 */
using Champion.UI;
using Marlboro;
using Marlboro.GameCustomData;
using Marlboro.Rewards;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Channel;
using MaldivesUnity.Util;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// UI 소셜 초대 리스트 항목.
/// </summary>
public class UISocialInviteListItem : MonoBehaviour
{
    #region Inspectors
    [SerializeField]
    private UILabel userName;

    [SerializeField]
    private UITexture userIcon;

    [SerializeField]
    private TCImageButton imageButton;

    [SerializeField]
    private UILabel defaultReward;

    [SerializeField]
    private UILabel btn_label;

    [SerializeField]
    private UISprite frameSprite;

    [SerializeField]
    private UITexture _rewardTexture;
    #endregion Inspectors

    #region Member Variables
    private GameObject target = null;
    private ChannelUserData userData = null;
    private UIRecyclingScrollView scrollView = null;

    /// <summary>
    /// Handle of the pending DelayThumbnail coroutine, kept so a later Init can stop the deferred
    /// download before the row shows another user.
    /// </summary>
    private Coroutine _delayThumbnail;
    #endregion Member Variables

    #region Properties
    /// <summary>
    /// True only when userData is set, not blocked, on a supported device and CanInvite holds.
    /// These are the same flags Init checks, read again at tap time.
    /// </summary>
    protected bool canInvite
    {
        get
        {
            if (userData != null)
            {
                return !userData.messageBlocked && userData.supportedDevice && userData.CanInvite;
            }
            return false;
        }
    }

    /// <summary>
    /// True while the channel manager is in its send-message state, that is, while an invite is in
    /// flight. Taps and confirmations that would start a second send are dropped.
    /// </summary>
    private bool requesting
    {
        get { return (MaldivesChannelManager.ChannelingState == MaldivesChannelManager.State.Channeling_SendMessage); }
    }
    #endregion Properties

    #region Protected Methods

    /// <summary>
    /// Waits until the scroll view stops coasting, then 0.25 seconds more, before downloading the
    /// avatar, so rows flung past do not each start a download. With no scroll view the loop ends
    /// at once and only the fixed wait applies.
    /// </summary>
    private IEnumerator DelayThumbnail()
    {
        while ((scrollView != null) && scrollView.isMomentum)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.25f);

        // Rechecked after the wait. An empty URL leaves the default thumbnail that
        // UpdateCommonData set.
        if ((userIcon != null) && (userData != null) && !string.IsNullOrEmpty(userData.profileImageUrl))
        {
            userIcon.DownloadTextureEncrypt(this, userData.profileImageUrl);
        }
    }
    #endregion Protected Methods

    #region Public Methods

    /// <summary>
    /// 초기화.
    /// </summary>
    /// <param name="_target">타겟.</param>
    /// <param name="_user">유저 데이터.</param>
    public void Init(GameObject _target, ChannelUserData _user, UIRecyclingScrollView _scrollView)
    {
        // The fields are stored before UpdateCommonData because it reads userData and scrollView.
        // Blocked outranks unsupported, which outranks the cooldown check, so a blocked user on an
        // unsupported device shows the blocked label.
        userData = _user;
        target = _target;
        scrollView = _scrollView;

        UpdateCommonData();

        if (userData.messageBlocked)
        {
            // 차단
            SetBlocked();
        }
        else if (!userData.supportedDevice)
        {
            // 미지원
            SetUnsupported();
        }
        else
        {
            if (userData.CanInvite)
            {
                // 초대 가능 상태
                SetAvailable();
            }
            else
            {
                // 초대 불가 상태
                SetUnavailable();
            }
        }
    }

    private void SetAvailable()
    {
        imageButton.isEnabled = true;
        btn_label.text = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LooterLeagueRank_InviteTap_Button_Invite");
    }

    private void SetUnavailable()
    {
        // The remaining time is worked out once here and only changes when Init or an invite
        // result calls this method again.
        imageButton.isEnabled = false;
        btn_label.text = GetRemainString();
    }

    private void SetUnsupported()
    {
        imageButton.isEnabled = false;
        btn_label.text = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LooterLeagueRank_InviteTap_Button_Unsupported");
    }

    private void SetBlocked()
    {
        imageButton.isEnabled = false;
        btn_label.text = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_LooterLeagueRank_InviteTap_Button_Blocked");
    }

    /// <summary>
    /// 공통 정보 갱신.
    /// </summary>
    private void UpdateCommonData()
    {
        // 썸네일 관련 작업
        if (_delayThumbnail != null)
        {
            // Stops a deferred download left from this row's previous user. The string overload
            // matches the string StartCoroutine below.
            this.StopCoroutine("DelayThumbnail");
            _delayThumbnail = null;
        }

        if (userIcon != null)
        {
            this.StopCoroutine("DownloadUITexture");
            // The default thumbnail shows until the download replaces it, so a reused row does not
            // keep the previous user's avatar while the new one loads.
            userIcon.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
        }

        // Downloads at once only while the list is at rest. While it coasts, or when there is no
        // scroll view, DelayThumbnail does the download later.
        if (scrollView != null && !scrollView.isMomentum)
        {
            if ((userIcon != null) && (userData != null) && !string.IsNullOrEmpty(userData.profileImageUrl))
            {
                userIcon.DownloadTextureEncrypt(this, userData.profileImageUrl);
            }
        }
        else
        {
            _delayThumbnail = this.StartCoroutine("DelayThumbnail");
        }

        // 닉네임
        userName.text = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", userData.GetNameWithoutUnsupportedChar());

        // 초대 보상 정보
        RewardItem reward = MaldivesFriend.DefaultInviteReward;
        // With no default reward the method stops here and leaves the reward texture and label as
        // they were.
        if (reward == null)
            return;

        var commonReward = new CommonReward(reward);
        _rewardTexture.Set(reward);
        defaultReward.text = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_RewardValue", commonReward.GetRewardGoodsName(), commonReward._amount);
    }

    /// <summary>
    /// 초대 남은 시간 텍스트.
    /// </summary>
    private string GetRemainString()
    {
        // The cooldown ends at the last invite time plus the configured invite term, so remain
        // turns negative once that moment has passed.
        DateTime time = userData.lastInviteTime + BaseTable<int, GameCustomData,GameCustomContainer, GameCustomTable>.Instance.GetFriendInviteTerm();
        TimeSpan remain = time - CommonUtil.UTCNow;

        string value = string.Empty;
        // Only the largest whole unit is shown. 1 day 3 hours gives the day text with 1, 5 hours
        // 20 minutes gives the hour text with 5, and 45 minutes gives the minute text with 45.
        // Under a minute shows 0, and a negative remain leaves value empty inside the off label.
        if (remain.TotalSeconds >= 0)
        {
            if (remain.Days <= 0)
            {
                if (remain.Hours <= 0)
                {
                    value = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Common_TimeExpressWay_Minute", remain.Minutes);
                }
                else
                {
                    value = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Common_TimeExpressWay_Hour", remain.Hours);
                }
            }
            else
            {
                value = BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Common_TimeExpressWay_Day", remain.Days);
            }
        }

        return BaseTable<Marlboro.StringTable.LangId, System.Collections.Generic.Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_LooterLeagueRank_InviteTap_Button_InviteOff", value);
    }
    #endregion Public Methods

    #region Event Handlers

    /// <summary>
    /// 초대 클릭 핸들러.
    /// </summary>
    public void OnInviteClick()
    {
        if (!canInvite)
            return;

        if (requesting)
            return;

        // TryInviteFriend is passed to the popup as its callback, so the send starts from the
        // popup and not from this tap.
        UIPopupUtil.ShowInvitePopup(userData.GetNameWithoutUnsupportedChar(), TryInviteFriend, null, true);
    }
    #endregion Event Handlers

    #region Private Methods

    /// <summary>
    /// 초대 실패 핸들러.
    /// </summary>
    /// <param name="result">요청 결과.</param>
    private void OnInviteError(MaldivesResult result)
    {
        // Only errors under this channel error tag change the button: -31 goes to the cooldown
        // label, -14 to unsupported, and -16 or -17 to blocked. Other codes and tags leave the
        // state alone, and the failure popup shows in every case.
        switch (result.errorTag)
        {
            case MaldivesResult.ErrorTag.KAKAO:
                {
                    switch (result.errorCode)
                    {
                        case -31:
                            SetUnavailable();
                            break;
                        case -14:
                            SetUnsupported();
                            break;
                        case -17:
                        case -16:
                            SetBlocked();
                            break;
                    }
                }
                break;
        }

        UIPopupShortcut.CreateServerRequestFailed(result, null);
    }

    /// <summary>
    /// 친구 초대.
    /// </summary>
    private void TryInviteFriend()
    {
        // Checked again because another send may have started between opening the popup and
        // confirming it.
        if (requesting)
            return;

        // The row changes state only inside this callback, once the channel replies, and not when
        // the request goes out.
        MaldivesChannelManager.InviteChannelFriend(userData.uid, (MaldivesResult result) =>
        {
            // 실패
            if (result.isSuccess == false)
            {
                OnInviteError(result);
                return;
            }

            // 성공
            SetUnavailable();

            // Runs after the button has gone to cooldown. Unity's SendMessage then calls
            // OnInviteSuccess on target's components and, by default, logs an error if none has
            // it.
            AchievementManager.OnInviteFriend();
            AchievementManager.OnAlways();

            target.SendMessage("OnInviteSuccess");
        });
    }

    #endregion Private Methods
}
