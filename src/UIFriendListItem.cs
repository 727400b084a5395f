/*
 * Binds one recycled row of the friend list to a friend's profile and handles that row's buttons.
 * The panel calls InitListItem each time the row scrolls onto a new index. It resets the thumbnail
 * and then fills in the name, greeting, glove, rest badge, send state, match state and last-login
 * text from the friend data. The send button picks a popup based on whether the friend is resting
 * or blocks messages. The popup's callbacks run SendFriendPoint, which refreshes the row on
 * success. The match and profile buttons save the row index on the parent tab so the list can
 * scroll back to it later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.UI;
using MaldivesUnity;
using MaldivesUnity.Util;
using Marlboro;
using Marlboro.Constants;
using Marlboro.Friend;
using Marlboro.GameCustomData;
using Marlboro.GameItem;
using Marlboro.Rewards;
using Marlboro.StringTable;
using Marlboro.UserData;
using Marlboro.Xml;
using UnityEngine;

public class UIFriendListItem : MonoBehaviour
{
    [SerializeField]
    private UITexture _thumbnail;
    [SerializeField]
    private UISprite _flag;
    [SerializeField]
    private UITexture _userGlove;
    [SerializeField]
    private UIGloveSlotData _uiGearData;
    [SerializeField]
    private UILabel _userName;
    [SerializeField]
    private UILabel _userReply;
    [SerializeField]
    private TCImageButton _friendButton;
    [SerializeField]
    private GameObject _restfriendUI;
    [SerializeField]
    private UITexture _rewardTexture;
    [SerializeField]
    private UILabel _rewardValue;
    [SerializeField]
    private TCImageButton _socialMatchButton;
    [SerializeField]
    private UISprite _friendSendGiftType;
    [SerializeField]
    private UILabel _remainTime;
    [SerializeField]
    private UILabel _matchRemainTime;
    [SerializeField]
    private UILabel _lastloginTime;


    /// <summary>
    /// Used to check whether the list is still moving, so thumbnail downloads can be put off during
    /// a fling.
    /// </summary>
    private UIRecyclingScrollView _scrollView;
    /// <summary>
    /// Handle to a deferred LoadTextures run. It is cleared when a recycled row is bound again so
    /// an old load does not overwrite the new friend's picture.
    /// </summary>
    private Coroutine _delayThumbnail;
    private UserSocialState state;
    private FriendProfileData _friend;
    /// <summary>
    /// The panel's RefreshUI, run after every send-state update so the friend point total and gacha
    /// price stay current.
    /// </summary>
    private System.Action _refreshFunc;
    private UITabActivity _parent;
    /// <summary>
    /// The data index this row shows. It is copied to the parent's SelectItemIndex before leaving
    /// the list, so the list can scroll back to it when it is restored.
    /// </summary>
    private int _itemIndex = -1;

    public void InitListItem(FriendProfileData data, UIRecyclingScrollView scrollView, System.Action refreshFunc, UITabActivity parent, int index)
    {
        // Resets to the default picture before anything else, so a reused row never shows the
        // previous friend's photo, even when the method returns early below.
        _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
        _refreshFunc = refreshFunc;
        _scrollView = scrollView;
        _friend = data;
        _itemIndex = index;
        _parent = parent;

        // The references are stored even when the data is null, but the row is left blank and
        // RefreshUI is not called.
        if (data == null
            || scrollView == null)
        {
            return;
        }

        LoadThumbnail();
        LoadGlove();

        _flag.SetFlagImage(data.Country);

        _userName.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_NickNameColor", _friend.UserName);
        var message = string.IsNullOrEmpty(_friend.IntroMessage) ? BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Profile_Textfield_Blank") : _friend.IntroMessage;
        _userReply.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_CommonRank_SocialGraph_GreetingColor", message);

        RefreshUI();
    }

    private void RefreshUI()
    {
        RefreshButtonIcon();
        RefreshSendState();
        RefreshMatchState();
        RefreshLoginTime();
    }

    /// <summary>
    /// A resting friend shows the rest badge and the reward configured in the game custom data,
    /// with its amount as text. Other friends get a zero-valued item of type "Z" for the reward
    /// texture.
    /// </summary>
    private void RefreshButtonIcon()
    {
        TimeSpan restUserTimespan = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetUserTermStandard();
        var isRestFriend = FriendService.IsRestStateFriend(_friend);

        _restfriendUI.SetActive(isRestFriend);

        RewardItem rewardItem = null;

        if (isRestFriend)
        {
            string type = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetFriendPointRewardType();
            int id = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetFriendPointRewardId();
            int point = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetFriendPointRewardValue();
            rewardItem = new RewardItem(type, id, point);
            _rewardValue.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_RankTap_Button_PointValue", point.ToString(StringTableExtension.NumberFormat));
        }
        else
        {
            rewardItem = new RewardItem("Z", 0, 0);
        }

        Champion.UI.UITextureExtension.Set(_rewardTexture, rewardItem);
    }

    /// <summary>
    /// The checks run in order. A last-login time at or after UTC now shows the connecting text.
    /// Otherwise a resting friend shows the resting text. Otherwise the elapsed time since the last
    /// login is formatted.
    /// </summary>
    private void RefreshLoginTime()
    {
        TimeSpan restUserTimespan = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetResetUserTermStandard();

        if(_friend.LastLoginTime >= CommonUtil.UTCNow)
        {
            _lastloginTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_SocialGraph_Connecting");
        }
        else if(FriendService.IsRestStateFriend(_friend))
        {
            _lastloginTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_LooterLeagueRank_SocialGraph_Resting");
        }
        else
        {
            var lastLoginTimespan = FriendService.GetLastLoginTime(_friend);

            _lastloginTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_SocialGraph_ConnectTime", lastLoginTimespan.GetCommonRemainTimeString());
        }

    }
    private void LoadGlove()
    {
        if (_uiGearData == null) return;
        var gearItem = MaldivesFriend.GetGearItem(_friend.MemberIdx);
        if (gearItem == null) return;
        var gearItemData = GameItemTable.Instance.GetItemData(gearItem.id) as GearItemData;
        if (gearItemData == null) return;
        _uiGearData.Init(gearItemData, gearItem, true, true);
    }

    /// <summary>
    /// An idle list loads the thumbnail right away. During momentum the load is handed to
    /// LoadTextures, and a deferred load started by an earlier binding is stopped first.
    /// </summary>
    private void LoadThumbnail()
    {
        if (_friend != null)
        {
            StopCoroutine("DownloadUITexture");
            _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            if (_delayThumbnail != null)
            {
                StopCoroutine("LoadTextures");
                _delayThumbnail = null;
            }
            _thumbnail.mainTexture = MonoSingleton<Constants>.instance.defaultThumbnail;
            if (_scrollView != null && !_scrollView.isMomentum)
            {
                this.SetThumbnailImage(_thumbnail, _friend.ProfileImageUrl);
            }
            else
            {
                _delayThumbnail = StartCoroutine("LoadTextures");
            }
        }
    }

    /// <summary>
    /// Waits each frame until the scroll view stops moving, then another 0.25 s, so a fling that
    /// passes many rows does not start a download for each one.
    /// </summary>
    private IEnumerator LoadTextures()
    {
        while (_scrollView != null && _scrollView.isMomentum)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.25f);
        this.SetThumbnailImage(_thumbnail, _friend.ProfileImageUrl);
    }

    /// <summary>
    /// Sets the button text and enabled state together. On cooldown the text shows the time left
    /// before another gift can be sent. Resting friends get the cash-send label instead of the
    /// normal one.
    /// </summary>
    private void RefreshSendState()
    {
        if (!FriendService.CanSendGift(_friend))
        {
            state = UserSocialState.CAN_NOT_SEND;
            var timeToReset = FriendService.GetRemainTimeToSendGift(_friend);
            _remainTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_LooterLeagueRank_RankTap_Button_SendOff", timeToReset.GetCommonRemainTimeString());
        }
        else
        {
            state = UserSocialState.CAN_SEND;
            var stringId = string.Empty;
            if (FriendService.IsRestStateFriend(_friend))
            {
                stringId = "Popup_LooterLeagueRank_RankTap_Button_CashSend";
            }
            else
            {
                stringId = "Popup_LooterLeagueRank_RankTap_Button_Send";
            }
            _remainTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(stringId);
        }

        // Only the CAN_SEND state enables the button. The panel refresh then runs once for every
        // row that is bound.
        _friendButton.isEnabled = state == UserSocialState.CAN_SEND;
        if (_refreshFunc != null)
        {
            _refreshFunc();
        }
    }

    private void RefreshMatchState()
    {
        var canMatching = SocialMatchService.CanMatching(_friend);
        _socialMatchButton.isEnabled = canMatching;
    }

    /// <summary>
    /// Checks CanSendGift again, because the cooldown may have changed since the row was drawn.
    /// </summary>
    public void OnSendButton()
    {
        if (!FriendService.CanSendGift(_friend))
        {
            return;
        }
        UIPopupActivity.OnClickAction callbackForOk = null;
        UIPopupActivity.OnClickAction callbackForCancel = null;
        // Resting friends get their own popup, and its OK sends the rest-user gift. For other
        // friends, OK sends the point with a mail when messages are allowed, and cancel still
        // sends the point without the mail. When messages are blocked, OK sends the point only and
        // cancel does nothing.
        if (FriendService.IsRestStateFriend(_friend))
        {
            callbackForOk = SendRestUserGift;
            var it = new Intent();
            it.AddIntentData("ON_OK", callbackForOk);
            it.AddIntentData("FriendData", _friend);
            UIPopupUtil.ShowPopup("UIRestFriendSendPopup", it, true);
        }
        else if (!FriendService.GetMessageBlocked(_friend))
        {
            callbackForOk = SendFriendPointWithMail;
            callbackForCancel = SendOnlyFriendPoint;
            UIPopupUtil.ShowSendFriendPointPopup(_friend, callbackForOk, callbackForCancel, true);
        }
        else
        {
            callbackForOk = SendOnlyFriendPoint;
            callbackForCancel = null;
            UIPopupUtil.ShowSendFriendPointPopup(_friend, callbackForOk, callbackForCancel, true);
        }
    }
    /// <summary>
    /// A locked match shows the remaining protection time and stops. Otherwise the index is saved
    /// before PickUser. On success, the mode changes to the social match wait only when
    /// GameManager.enemy was set, and then the popup closes.
    /// </summary>
    public void OnMatchButton()
    {
        if (!SocialMatchService.CanMatching(_friend))
        {
            var remainTime = SocialMatchService.GetRemainMatchTime(_friend);
            UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_FriendMatchLocked_UseProtected_Title")
                                            , BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_FriendMatchLocked_UseProtected_Desc", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetDoubleRemainTimeString(remainTime))
                                            , true, null);
            return;
        }

        if (_parent != null)
        {
            _parent.SelectItemIndex = _itemIndex;
        }
        SocialMatchService.PickUser(_friend.MemberIdx, result =>
        {
            if (result.isSuccess)
            {
                if (GameManager.enemy == null) return;
                MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SocialMatchWaitMode);
                MonoSingleton<UIPopupManager>.instance.ClosePopup();
            }
        });
    }
    private void SendRestUserGift()
    {
        SendFriendPoint(true, true);
    }


    private void SendFriendPointWithMail()
    {
        SendFriendPoint(false, true);
    }

    private void SendOnlyFriendPoint()
    {
        SendFriendPoint(false, false);
    }

    /// <summary>
    /// The flags map as follows: rest gift is (true, true), point with mail is (false, true), and
    /// point only is (false, false). On success the row is refreshed first so the button moves to
    /// its cooldown state, and then the induction, reward message and achievement updates run.
    /// </summary>
    private void SendFriendPoint(bool isRestUser, bool withMail)
    {
        MaldivesFriend.OnRequestSendPoint(_friend.MemberIdx, isRestUser, withMail, (result, lastGameFriendGiftApTime, restFriendReward) =>
        {
            if (result.isSuccess)
            {
                RefreshUI();
                MaldivesFriend.CheckUseInductionFriendPoint();
                ShowRewardMessage(restFriendReward, withMail);
                AchievementManager.OnEtcUpdate();
                AchievementManager.OnAlways();
            }
            else
            {
                UIPopupShortcut.CreateServerRequestFailed(result, null);
            }
        });
    }

    private void ShowRewardMessage(GameItemReward restUserReward, bool withMail)
    {
    }

    /// <summary>
    /// Saves the row index before opening the profile panel and closing the popup, so the list can
    /// come back to this friend.
    /// </summary>
    public void OnUserClick()
    {
        if (_parent != null)
        {
            _parent.SelectItemIndex = _itemIndex;
        }
        UIPanelManager.ShowProfilePanel(_friend.MemberIdx);
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }

    /// <summary>
    /// Does nothing when the friend has no glove. Otherwise it opens the glove detail popup with
    /// the table data and the item itself.
    /// </summary>
    public void OnShowDetailPopup()
    {
        var glove = MaldivesFriend.GetGearItem(_friend.MemberIdx);
        if (glove == null) return;
        var gearData = GameItemTable.Instance.GetItemData(glove.id) as GearItemData;
        var it = new Intent();
        it.AddIntentData("ITEM_DATA", gearData);
        it.AddIntentData("ITEM", glove);
        it.AddIntentData("IS_PLAYER", true);
        UIPopupUtil.ShowPopup("UIGloveDetailPopup", it, true);
    }

    /// <summary>
    /// Set by RefreshSendState, where it decides whether the send button is enabled.
    /// </summary>
    private enum UserSocialState
    {
        CAN_SEND,
        CAN_NOT_SEND,
        REST
    }
}
