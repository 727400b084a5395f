/*
 * Drives the clan main screen, switching between a non-member view and a member view according to
 * PCDataManager ClanIdx. OnEnter calls OnRefresh(true), starts the minute-long chat poll for
 * members, and subscribes a handler that sets the box count once and then unsubscribes itself. For
 * members, OnRefresh asks the manager for clan info and fills the panels, reward buttons and
 * waiting-join count in the callback; that callback also starts the one-second donation box timer.
 * Daily and donation rewards share _rewardID and _listReward: a request stores them and blocks
 * input, and the matching animation-end handler unblocks input and opens the box popup. OnExit
 * stops both coroutines by name.
 */
using System.Collections;
using System.Collections.Generic;
using Marlboro.Box;
using Marlboro.Clan;
using Marlboro.GameCustomData;
using Marlboro.Rewards;
using Marlboro.Scheduler;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity.Util;
using UnityEngine;

public class UIClanMainPanel : UIPanelActivity
{
    private static UIClanMainPanel _instance;

    /// <summary>
    /// Tab panel for players without a clan: tab 0 is the recommend list (the only tab given a
    /// PARENT intent), tab 1 is ranking and tab 2 is season ranking.
    /// </summary>
    [SerializeField]
    private UITabPanelActivity _createTabPanel;

    /// <summary>
    /// Tab panel for clan members: tab 0 is the member list, tab 1 is ranking and tab 2 is season
    /// ranking, chosen by the OnJoin*Tab handlers.
    /// </summary>
    [SerializeField]
    private UITabPanelActivity _joinTabPanel;

    private ClanMemberState _memberState;

    public static UIClanMainPanel instance {
        get { return _instance; }
    }

    #region Clan Member
    [Header("Menu - Member")]
    [SerializeField]
    private GameObject _btnLeave;

    [SerializeField]
    private Champion.UI.UICustomButton _dayBoxBtn;

    [SerializeField]
    private GameObject _objEnableDailyBox;

    [SerializeField]
    private GameObject _objDisableDailyBox;

    [SerializeField]
    private GameObject _objDonation;

    [SerializeField]
    private GameObject _objHasDonationBox;

    /// <summary>
    /// Every label in this array gets the same countdown string on each timer tick, so the
    /// remaining time can appear in several places.
    /// </summary>
    [SerializeField]
    private UILabelHelper[] _clanBoxTimer;

    [SerializeField]
    private GameObject _textDonationDisableName;

    [SerializeField]
    private GameObject _textDonationEnableName;

    [SerializeField]
    private GameObject _textDonationDisableLevel;

    [SerializeField]
    private UILabelHelper _textDonationEnableLevel;

    [SerializeField]
    private UISlider _donationProgress;

    [SerializeField]
    private UILabelHelper _labelDonationPoint;

    [SerializeField]
    private UITexture _textureDonationBox;

    [SerializeField]
    private UILabelHelper _textHasLevel;
    [SerializeField]
    private UITexture _textureHasBox;

    [SerializeField]
    private UIClanMemberTab _clanMemberTab;

    [SerializeField]
    private UIClanChatting _clanChat;

    [SerializeField]
    public GameObject _chanChatNewMark;
    #endregion

    #region Clan Master
    [Header("Menu - Master")]
    [SerializeField]
    private GameObject _btnMasterOption;
    #endregion

    #region Clan Total
    [Header("Menu - Total")]
    [SerializeField]
    private UIClanInfo _clanInfo;

    [SerializeField]
    private UIClanInfo _clanMyRankInfo;

    [SerializeField]
    private UIClanInfo _clanMySeasonRankInfo;

    [SerializeField]
    private GameObject _dayBoxInfo;

    [SerializeField]
    private UIClanRecommendTab _clanRecommendTab;
    #endregion


    /// <summary>
    /// Set from ClanManager.instance in OnRefresh, which OnEnter calls before either coroutine
    /// starts; the callbacks, the box timer and the leave handler read clan data through this
    /// field.
    /// </summary>
    private ClanManager cm;

    /// <summary>
    /// Created just before GetMyClanInfo and disposed in its callback. The null check and reset
    /// there keep a second callback from disposing it again.
    /// </summary>
    Champion.UI.WaitResponseItem waitMyClanInfo;

    [SerializeField]
    private UILabelHelper _labelWaitUserCount;

    [SerializeField]
    private GameObject _objWaitUserMark;

    [SerializeField]
    private GameObject _objSeasonRewardMark;

    [SerializeField]
    private GameObject _objRequestSuccessToast;

    [SerializeField]
    private GameObject _objJoinSuccessToast;

    [SerializeField]
    private GameObject _objCreateDailyTween;

    Marlboro.Scheduler.eScheduleState _enterState = eScheduleState.Starting;

    /// <summary>
    /// Both coroutines are stopped before anything else, so entering the panel again does not leave
    /// two copies of a loop running. They are started and stopped by string name, because
    /// StopCoroutine(string) only stops coroutines that were started with a string.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        StopCoroutine("UpdateChatting");
        StopCoroutine("UpdateClanBoxTimer");
        // Passing true is what lets the member callback start UpdateClanBoxTimer. Only this call
        // passes true.
        OnRefresh(true);

        _chanChatNewMark.SetActive(false);
        _clanChat.gameObject.SetActive(false);

        // Chat polling runs only for players with a clan index above zero; non-members get no chat
        // requests.
        if (PCDataManager.instance.ClanIdx > 0)
        {
            StartCoroutine("UpdateChatting");
        }
        _clanChat.RefreshChat();

        long date = 0;
        bool isEndTime = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetScheduleRemainTime(Constants.UTCNow, eScheduleType.ClanDonationReward, out date);
        _objCreateDailyTween.SetActive(true);
        // OnSceneChangeEnd removes itself from this event, so it runs once per entry into the
        // panel.
        GameManager.instance.onSceneChangeEnd += OnSceneChangeEnd;
    }

    /// <summary>
    /// Picks the box count for the scene. If a donation reward is still waiting, the level comes
    /// from LastDonationPoint, the total of the finished period. Otherwise it comes from the
    /// current DonationPoint. Without a clan or without reward info the count is 0.
    /// </summary>
    private void OnSceneChangeEnd (Champion.SceneManagement.GameSceneData scene)
    {
        if (PCDataManager.instance.ClanIdx > 0) {
            if(ClanManager.instance.clanRewardInfo != null)
            {
                if(ClanManager.instance.clanRewardInfo.HasDonationReward)
                {
                    int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanRewardInfo.LastDonationPoint);
                    ClanObjectController.SetRightBunnyBox(donationLevel);  //상자개수
                }
                else
                {
                    int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanInfo.DonationPoint);
                    ClanObjectController.SetRightBunnyBox(donationLevel);  //상자개수
                }
            }
            else
            {
                ClanObjectController.SetRightBunnyBox(0);  //상자개수
            }
        }
        else
        {
            ClanObjectController.SetRightBunnyBox(0);  //상자개수
        }

        GameManager.instance.onSceneChangeEnd -= OnSceneChangeEnd;
    }

    /// <summary>
    /// Requests the chat list at once and then every 60 seconds until it is stopped by name. The
    /// new-message mark is shown when any message's SubmitDateTime is later than the stored
    /// CLAN_CHAT_LASTCHECK_TIME. When nothing is stored, the default DateTime is used, so any
    /// message counts as new.
    /// </summary>
    IEnumerator UpdateChatting()
    {
        while(true)
        {
            ClanManager.instance.RequestGetClanChatList(delegate (MaldivesUnity.MaldivesResult result, List<ClanChatInfo> chatList)
            {
                var date = CommonUtil.GetDateTime("CLAN_CHAT_LASTCHECK_TIME", default(System.DateTime));

                var bNewData = false;
                for (var i = 0; i < chatList.Count; ++i)
                {
                    if (chatList[i].SubmitDateTime > date)
                    {
                        bNewData = true;
                    }
                }
                _chanChatNewMark.SetActive(bNewData);

                _clanChat.RefreshChatList(chatList);
            });

            yield return new WaitForSeconds(60);
        }
    }

    /// <summary>
    /// A join request does not make the player a member yet, so this shows the success popup and
    /// returns to the recommend tab, then re-initialises the recommend list.
    /// </summary>
    public void OnSuccessJoinClanRequest()
    {
        string title = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_ClanJoinRequestSuccess_Title");
        string description = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Clan_JoinRequestSuccess");
        UIPopupUtil.ShowCommonPopup(title, description);
        OnRecommendTab();
        _clanRecommendTab.Init();
    }

    public void OnSuccessJoinClan()
    {
        string title = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_ClanJoinSuccess_Title");
        string description = BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Scene_Clan_JoinSuccess");
        UIPopupUtil.ShowCommonPopup(title, description);
    }

    /// <summary>
    /// The init flag only decides whether the donation box timer is started. Later calls pass false
    /// so that a second timer loop is not started.
    /// </summary>
    public void OnRefresh(bool init)
    {
        long ClanIdx = PCDataManager.instance.ClanIdx;
        cm = ClanManager.instance;

        var isClan = ClanIdx > 0;
        if (isClan == false)
        {
            // A player who left: the member's loops stop (the box timer reads the clan info, which is gone).
            StopCoroutine("UpdateChatting");
            StopCoroutine("UpdateClanBoxTimer");
            OnRecommendTab();
            _clanRecommendTab.Init();

            // In this branch isClan is false, so the day box info and the create tab panel are
            // shown and the join tab panel is hidden.
            _dayBoxInfo.gameObject.SetActive(!isClan);

            _createTabPanel.gameObject.SetActive(!isClan);
            _joinTabPanel.gameObject.SetActive(isClan);
        }
        else
        {
            // The season mark, the wait mark and the wait count are reset before the request, so
            // values from an earlier visit do not show while the request is pending.
            waitMyClanInfo = new Champion.UI.WaitResponseItem();
            _objSeasonRewardMark.SetActive(false);
            _objWaitUserMark.SetActive(false);
            _labelWaitUserCount.DoRefresh(0);
            // The callback reads reward and clan data from the cm fields rather than from its own
            // arguments, except seasonRankInfo, which feeds only the season rank panel.
            ClanManager.instance.GetMyClanInfo(ClanIdx, delegate (MaldivesUnity.MaldivesResult result, ClanInfo myClanInfo, List<ClanMemberInfo> clanMemberList, ClanRewardInfo myClanRewardInfo, ClanRankInfo seasonRankInfo)
            {
                if(waitMyClanInfo != null)
                {
                    waitMyClanInfo.Dispose();
                    waitMyClanInfo = null;
                }
                // Inside the member branch isClan is true, so the next three lines hide the day
                // box info and the create tab and show the join tab.
                _objSeasonRewardMark.SetActive(cm.clanRewardInfo.HasSeasonReward);

                _dayBoxInfo.gameObject.SetActive(!isClan);
                _createTabPanel.gameObject.SetActive(!isClan);
                _joinTabPanel.gameObject.SetActive(isClan);
                _clanMemberTab.OnEnterPanel();

                // The daily box button, and the enabled and disabled box objects, all follow
                // HasDailyReward, so exactly one of the two objects is visible.
                _dayBoxBtn.isEnabled = cm.clanRewardInfo.HasDailyReward;
                _objEnableDailyBox.SetActive(cm.clanRewardInfo.HasDailyReward);
                _objDisableDailyBox.SetActive(cm.clanRewardInfo.HasDailyReward == false);

                // Counts pending join requests. An empty list hides the mark, and the label shows
                // 0.
                ClanManager.instance.GetClanJoinRecvList(delegate (MaldivesUnity.MaldivesResult WaitUserResult, List<ClanJoinHistoryInfo> joinList)
                {
                    _objWaitUserMark.SetActive(joinList.Count > 0);
                    _labelWaitUserCount.DoRefresh(joinList.Count);
                });


                OnJoinMemberTab();

                if (cm.clanInfo != null)
                {
                    // The master sees the option button and every other member sees the leave
                    // button. The two are never shown together.
                    var IsMaster = cm.clanInfo.MasterMemberIdx == PCDataManager.instance.MEMBER_IDX;

                    _btnMasterOption.SetActive(IsMaster);
                    _btnLeave.SetActive(!IsMaster);

                    _clanInfo.SetClanInfo(cm.clanInfo.SymbolMarkId, cm.clanInfo.Name, cm.clanInfo.MemberCount, cm.clanInfo.Notice, cm.clanInfo.ClanPoint, cm.clanInfo.ClanRank);
                    _clanMyRankInfo.SetClanInfo(cm.clanInfo.SymbolMarkId, cm.clanInfo.Name, cm.clanInfo.MemberCount, cm.clanInfo.Notice, cm.clanInfo.ClanPoint, cm.clanInfo.ClanRank);
                    // The season panel takes its point and rank from the callback's
                    // seasonRankInfo, while the other two panels use the clan's own ClanPoint and
                    // ClanRank.
                    _clanMySeasonRankInfo.SetClanInfo(cm.clanInfo.SymbolMarkId, cm.clanInfo.Name, cm.clanInfo.MemberCount, cm.clanInfo.Notice, seasonRankInfo.ClanPoint, seasonRankInfo.ClanRank);
                }
                if (init)
                {
                    StartCoroutine("UpdateClanBoxTimer");

                }
            });
        }
    }

    /// <summary>
    /// Stops both polling loops by name, so no requests or label updates run while the panel is
    /// away.
    /// </summary>
    public override void OnExit()
    {
        StopCoroutine("UpdateChatting");
        StopCoroutine("UpdateClanBoxTimer");
    }

    /// <summary>
    /// Claims the donation box. The reward package comes from the level of LastDonationPoint and
    /// the player's tier, and the gear inventory check runs before any request is sent. On success
    /// it clears HasDonationReward locally, plays the HappyReward event, stores the reward and
    /// blocks input. OnEndHappyReward then shows the popup.
    /// </summary>
    public void OnGetClanBox() {
        int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanRewardInfo.LastDonationPoint);
        int packageId = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward(donationLevel, DivisionLeagueManager.instance.myTierGrade);
        var listReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(packageId);

        // The first item of the package decides which box's inventory check value is tested.
        var boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(listReward[0].ID);

        if (false == UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue))
        {
            return;
        }

        ClanManager.instance.RequestClanBoxReward(delegate (MaldivesUnity.MaldivesResult result, List<GameItemReward> rewardItem) {
            int donationLevelReward = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanRewardInfo.LastDonationPoint);
            int packageIdReward = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward(donationLevelReward, DivisionLeagueManager.instance.myTierGrade);
            var listRewardReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(packageIdReward);

            // With no package, or when the request fails, the callback returns before any state
            // changes, so input is never blocked and the reward stays flagged.
            if (listRewardReward == null || result.isSuccess == false)
            {
                return;
            }

            ClanManager.instance.clanRewardInfo.HasDonationReward = false;
            UIClanNotificationIcon.Refresh();
            ClanObjectController.AllCharacterSendEvent("HappyReward");
            _rewardID = listRewardReward[0].ID;
            _listReward = rewardItem;
            UIPanelManager.instance.BlockInput();

            // While _isRewarding is true, the timer loop does not touch _objDonation, so the
            // donation display stays hidden during the animation.
            _isRewarding = true;
            _objDonation.SetActive(false);
        });
    }

    /// <summary>
    /// Ends the donation reward flow and does nothing if no reward is stored. It unblocks input and
    /// opens the box popup. When the popup closes, it clears the shared reward state, shows the
    /// donation display again and sets the box count from the current DonationPoint level.
    /// </summary>
    public void OnEndHappyReward()
    {
        if (_listReward == null)
        {
            return;
        }

        UIPanelManager.instance.UnblockInput();
        UIPopupUtil.ShowBoxOpenPopup(_rewardID, _listReward, delegate () {
            _rewardID = -1;
            _listReward = null;

            _isRewarding = false;
            _objDonation.SetActive(true);

            int donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)ClanManager.instance.clanInfo.DonationPoint);
            ClanObjectController.SetRightBunnyBox(donationLevel);
        });
    }

    /// <summary>
    /// Set when the countdown reached 1 second or less, or wrapped to the next period, before the
    /// last wait, meaning the donation period ended. It is consumed on the same tick to roll the
    /// period over locally.
    /// </summary>
    bool _isRewardCheck = false;

    /// <summary>
    /// Runs once per second for members. It writes the countdown to every timer label, then shows
    /// either the pending donation box (level and image) or the progress toward the next level.
    /// After the wait it checks whether the period ended.
    /// </summary>
    IEnumerator UpdateClanBoxTimer()
    {
        long prevRemainTime = 0;
        while (true)
        {
            eScheduleState sState = eScheduleState.Starting;

            long remainTime = 0;
            bool isEndTime = BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetScheduleRemainTime(Constants.UTCNow, eScheduleType.ClanDonationReward, out remainTime);

            // Turns the remaining seconds into a TimeSpan; for example, 3725 seconds becomes 1
            // hour, 2 minutes and 5 seconds.
            var elapsedTime = new System.TimeSpan(0, 0, (int)remainTime);

            // The donation display is hidden here and shown again only in the no-reward branch, so
            // it is visible only when no donation reward is pending and no reward animation is
            // running.
            if(_isRewarding == false)
            {
                _objDonation.SetActive(false);
            }

            _objHasDonationBox.SetActive(cm.clanRewardInfo.HasDonationReward);

            int donationLevel = 0;
            if (cm.clanInfo != null)
            {
                donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)cm.clanInfo.DonationPoint);
            }
            int packageID = 0;
            List<RewardItem> listRewards = null;
            BoxData boxData = null;

            for(int i = 0; i < _clanBoxTimer.Length; i++)
            {
                _clanBoxTimer[i].DoRefresh(elapsedTime.ToString(2));
            }

            if (cm.clanRewardInfo.HasDonationReward)
            {
                donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel(cm.clanRewardInfo.LastDonationPoint);
                // Level 0 is mapped to level 1 for the reward lookup, so a box image exists even
                // before the first level is reached.
                packageID = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward((int)(donationLevel == 0 ? 1 : donationLevel), DivisionLeagueManager.instance.myTierGrade);
                listRewards = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(packageID);

                boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(listRewards[0].ID);

                _textHasLevel.DoRefresh(donationLevel);
                Champion.UI.UITextureExtension.SetTexture(_textureHasBox, boxData.BoxImage);
            }
            else
            {
                if(_isRewarding == false) {
                    _objDonation.SetActive(true);
                }

                if (cm.clanInfo != null)
                {
                    donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)cm.clanInfo.DonationPoint);
                }
                packageID = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevelReward(donationLevel == 0 ? 1 : donationLevel, DivisionLeagueManager.instance.myTierGrade);
                listRewards = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(packageID);

                boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(listRewards[0].ID);

                // Progress is measured within the current level. Max is the total for the next
                // level, capped at 5, and min is the total for the current level, capped at 4 (0
                // at level 0). For example, if level 2's total is 100, level 3's is 200 and
                // DonationPoint is 150, then (150-100)/(200-100) = 0.5.
                var maxDonationPoint = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetMaxDonationTotalPoint(System.Math.Min(donationLevel + 1, 5));
                var progressValue = 0.0f;
                if (cm.clanInfo != null)
                {
                    long minDonationPoint = 0;
                    if (donationLevel >= 1)
                    {
                        minDonationPoint = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetMaxDonationTotalPoint(System.Math.Min(donationLevel, 4));
                    }
                    progressValue = ((float)cm.clanInfo.DonationPoint - (float)minDonationPoint) / ((float)maxDonationPoint - (float)minDonationPoint);
                }
                // Values above 1, such as points past the top level's total, are clamped to a full
                // bar.
                _donationProgress.value = (progressValue > 1.0f) ? 1.0f : progressValue;
                _labelDonationPoint.DoRefresh(cm.clanInfo.DonationPoint, maxDonationPoint);
                Champion.UI.UITextureExtension.SetTexture(_textureDonationBox, boxData.BoxImage);
                // At level 0 the box is drawn grey and the disabled name and level texts replace
                // the enabled ones.
                _textureDonationBox.color = (donationLevel == 0) ? Color.gray : Color.white;

                if (donationLevel == 0)
                {
                    _textDonationEnableName.SetActive(false);
                    _textDonationEnableLevel.gameObject.SetActive(false);

                    _textDonationDisableName.SetActive(true);
                    _textDonationDisableLevel.SetActive(true);
                }
                else
                {
                    _textDonationDisableName.SetActive(false);
                    _textDonationDisableLevel.SetActive(false);

                    _textDonationEnableName.SetActive(true);
                    _textDonationEnableLevel.gameObject.SetActive(true);
                    _textDonationEnableLevel.DoRefresh(donationLevel);
                }
            }


            yield return new WaitForSeconds(1f);

            // remainTime was read before the wait, so reaching 1 or less from above, or wrapping
            // up to the next period, means the period ended during this second.
            if(prevRemainTime > 1 && (remainTime <= 1 || remainTime > prevRemainTime))
            {
                _isRewardCheck = true;
            }
            prevRemainTime = remainTime;


            // The rollover happens only when no donation reward is pending. The manager's data is
            // updated here, with no request in this method: a reward becomes available if the
            // level is above 0, the period's points move to LastDonationPoint, and DonationPoint
            // restarts at 0.
            if(_isRewardCheck == true && cm.clanRewardInfo.HasDonationReward == false)
            {
                _isRewardCheck = false;

                donationLevel = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDonationLevel((int)cm.clanInfo.DonationPoint);
                cm.clanRewardInfo.HasDonationReward = donationLevel > 0;
                cm.clanRewardInfo.LastDonationPoint = cm.clanInfo.DonationPoint;
                cm.clanInfo.DonationPoint = 0;
            }
        }
    }

    /// <summary>
    /// Opens the create popup with this panel as PARENT, and skips it if the popup is already
    /// showing, so repeated taps open only one.
    /// </summary>
    public void OnCreateClan()
    {
        var popupName = "ClanCreatePopup";
        if (!UIPopupManager.instance.IsShowPopup(popupName))
        {
            var intent = new Intent();
            intent.AddIntentData("PARENT", this);
            UIPopupUtil.ShowPopup(popupName, intent, isQueue: true);
        }
    }

    public void OnRecommendTab()
    {
        if (_createTabPanel == null)
        {
            return;
        }
        var intent = new Intent();
        intent["PARENT"] = this;
        _createTabPanel.SetTab(0, intent);
    }

    public void OnRankTab()
    {
        if (_createTabPanel == null)
        {
            return;
        }
        _createTabPanel.SetTab(1);
    }

    public void OnSeasonRankTab()
    {
        if (_createTabPanel == null)
        {
            return;
        }
        _createTabPanel.SetTab(2);
    }

    public void OnJoinMemberTab()
    {
        if (_joinTabPanel == null)
        {
            return;
        }
        _joinTabPanel.SetTab(0);
    }

    public void OnJoinRankTab()
    {
        if (_joinTabPanel == null)
        {
            return;
        }
        _joinTabPanel.SetTab(1);
    }

    public void OnJoinSeasonRankTab()
    {
        if (_joinTabPanel == null)
        {
            return;
        }
        _joinTabPanel.SetTab(2);
    }

    /// <summary>
    /// Asks for confirmation before leaving. On a successful leave, OnRefresh(false) re-reads
    /// ClanIdx and redraws the panel without starting another box timer.
    /// </summary>
    public void OnBtnClanLeave()
    {
        var intent = new Intent();
        intent.AddIntentData("TITLE", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanOutGuide_Title"));
        intent.AddIntentData("CONTENTS", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanOutGuide_Desc"));
        intent.AddIntentData("ON_OK", new UIPopupActivity.OnClickAction(() =>
        {
            cm.LeaveClanMember(PCDataManager.instance.ClanIdx, delegate (MaldivesUnity.MaldivesResult result)
            {
                if (result.isSuccess == true)
                {
                    OnRefresh(false);
                }
            });
        }));
        intent.AddIntentData("POPUP_TYPE", CommonPopupType.OK_CANCEL);
        intent.AddIntentData("ON_OK_NAME", BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_ClanOut_Withdraw_Button"));
        UIPopupUtil.ShowCommonPopup(intent, true);
    }

    public void OnBtnClanMasterMenu()
    {
        Champion.UI.UIManager.instance.ChangePanel("ClanManagementPanel");
    }

    #region Daily_Reward
    /// <summary>
    /// Claims the daily box. The package comes from the player's tier, and the inventory check runs
    /// before the request, which is sent only while HasDailyReward is set. The callback refreshes
    /// the button from the manager's flags, plays the DailyReward event, stores the reward and
    /// blocks input. OnEndDailyReward then shows the popup.
    /// </summary>
    public void OnDailyReward()
    {
        var packageId = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDailyClanReward(DivisionLeagueManager.instance.myTierGrade);
        var listReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(packageId);

        var boxData = BaseTable<int, BoxData, BoxContainer, BoxTable>.Instance.GetBoxData(listReward[0].ID);
        if (false == UIPopupShortcut.CheckGearInventory(boxData.InventoyCheckValue))
        {
            return;
        }

        if (ClanManager.instance.clanRewardInfo.HasDailyReward)
        {
            ClanManager.instance.RequestClanDailyReward(delegate (MaldivesUnity.MaldivesResult result, List<GameItemReward> rewardItem) {
                _dayBoxBtn.isEnabled = cm.clanRewardInfo.HasDailyReward;
                _objEnableDailyBox.SetActive(cm.clanRewardInfo.HasDailyReward);
                _objDisableDailyBox.SetActive(cm.clanRewardInfo.HasDailyReward == false);

                var dailyPackageId = BaseTable<int, DailyClanRewardData, ClanRewardContainer, ClanRewardTable>.Instance.GetDailyClanReward(DivisionLeagueManager.instance.myTierGrade);
                var dailyListReward = BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>.Instance.GetPackageItem(dailyPackageId);

                if (dailyListReward == null || result.isSuccess == false)
                {
                    return;
                }
                ClanObjectController.AllCharacterSendEvent("DailyReward");
                _rewardID = dailyListReward[0].ID;
                _listReward = rewardItem;
                UIPanelManager.instance.BlockInput();
            });
        }
    }

    /// <summary>
    /// Shared by the daily and donation flows. A non-null _listReward means a box popup is waiting
    /// to be shown, and _rewardID goes back to -1 when the popup closes.
    /// </summary>
    int _rewardID;
    List<GameItemReward> _listReward;
    /// <summary>
    /// Set only by the donation flow; the daily flow never touches it.
    /// </summary>
    bool _isRewarding;

    /// <summary>
    /// Ends the daily reward flow the same way as the donation flow, but leaves _isRewarding and
    /// the donation display alone.
    /// </summary>
    public void OnEndDailyReward()
    {
        if(_listReward == null)
        {
            return;
        }

        UIPanelManager.instance.UnblockInput();
        UIPopupUtil.ShowBoxOpenPopup(_rewardID, _listReward, delegate() {
            _rewardID = -1;
            _listReward = null;
        });
    }

    public void OnDisableDailyReward()
    {
        UIPopupUtil.ShowPopup("ClanRewardPopup", isQueue: true);
    }

    #endregion

    public void OnInfoDailyReward()
    {
        UIPopupUtil.ShowPopup("ClanRewardPopup", isQueue: true);
    }

    public void OnInfoDonationRewardTooltip()
    {
        UIPopupUtil.ShowPopup("ClanRewardScrollPopup", isQueue: true);
    }

    public void OnChattingOpen()
    {
        _clanChat.OnEnter();
    }


    public void OnMyClanInfo()
    {
        var popupName = "ClanInfoPopup";
        if (!UIPopupManager.instance.IsShowPopup(popupName))
        {
            var intent = new Intent();
            intent.AddIntentData("CLAN_IDX", cm.ClanIdx);
            intent.AddIntentData("CLAN_INFO", cm.clanInfo);
            UIPopupUtil.ShowPopup(popupName, intent, isQueue: true);
        }
    }

    public void OnCreateDailyRewardBtn()
    {
        _objCreateDailyTween.SetActive(true);
    }
}
