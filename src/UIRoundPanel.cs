/*
 * Drives the in-match heads-up display for two boxers. OnEnter binds each Character to its
 * BoxerUiSet and picks a layout from the current game mode. From then on FixedUpdate polls the
 * characters every physics step to refresh the HP, DP, rage and super-armor sliders, the damage
 * trail and the round clock. Game events arrive through public callbacks (buffs, rage, groggy,
 * clinch, down recovery, break time) that switch the matching widgets. Knockdown recovery pauses
 * the game, pays through a server request and resumes in the reply, and OnExit undoes what OnEnter
 * attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Champion;
using Champion.UI;
using Marlboro;
using Marlboro.Xml;
using Marlboro.Npc;
using Marlboro.StringTable;
using Marlboro.MatchRound;
using Marlboro.Common;
using Evdebex.Skill;
using Marlboro.GameItem;
using DG.Tweening;
using MaldivesUnity;

public class UIRoundPanel : UIPanelActivity
{
    /// <summary>
    /// Widget set for the local player's boxer. GetUiSet maps GameManager.IsPlayer to this set or
    /// to _EnemyUI, and every per-side update goes through that mapping.
    /// </summary>
    [SerializeField]
    protected BoxerUiSet _PlayerUI = new BoxerUiSet();
    [SerializeField]
    protected BoxerUiSet _EnemyUI = new BoxerUiSet();
    /// <summary>
    /// Recovery glow objects, index 0 for the player and index 1 for the enemy. OnActivateRecovery
    /// toggles them and UpdateHpBars moves them to the end of the DP bar.
    /// </summary>
    [SerializeField]
    private GameObject[] _ThumFX_Pos;
    [SerializeField]
    protected UIButton _leftEvadeButton;
    [SerializeField]
    protected UIButton _rightEvadeButton;
    [SerializeField]
    protected UIButton _leftGuardButton;
    [SerializeField]
    protected UIButton _pauseButton;
    [SerializeField]
    protected UIButton _clinchButton;
    /// <summary>
    /// Holds the visible state of the round controls. ShowRoundButton writes this toggle's value
    /// instead of activating each button one by one.
    /// </summary>
    [SerializeField]
    protected UIToggle toggleRounding;
    [SerializeField]
    protected UITexture _megaPunchPC;
    [SerializeField]
    protected UITexture _megaPunchNPC;
    [SerializeField]
    protected UIButton _megaPunchButton;
    [SerializeField]
    protected UIButton _megaPunchButton_enemy;
    [SerializeField]
    protected GameObject _megaPunchGlow;
    
    /// <summary>
    /// Paid recovery button; its visibility is also the gate for the ad button and for hiding the
    /// unexpected mission text.
    /// </summary>
    [Header("Recovery")]
    [SerializeField]
    protected UIButton _recoveryButton;
    [SerializeField]
    protected UIButton recoveryAdButton;
    [SerializeField]
    protected GameObject recoveryAdGuide;
    [SerializeField]
    protected UITable tableRecoveryButtons;
    /// <summary>
    /// Touch-to-recover buttons shown during groggy and clinch; SetRecoveryUI and
    /// ShowHideRoundButtons switch them all together.
    /// </summary>
    [SerializeField]
    protected UIButton[] _recoveryTouchButton;

    [SerializeField]
    protected UISprite recoveryMoneySprite;
    [SerializeField]
    protected UILabel recoveryMoneyText;
    [SerializeField]
    protected UILabelHelper recoveryRemainText;
    /// <summary>
    /// Seconds the ad-recovery guide stays up before OnAdGuideComplete resumes the match.
    /// </summary>
    [SerializeField]
    protected float recoverAdGuideDuration = 2f;

    // for misssion.
    [SerializeField]
    protected GameObject unexpectedMissionGO;
    [SerializeField]
    protected UILabel unexpectedMissionText;
    [SerializeField]
    protected GameObject _SystemMessageBack;

    /// <summary>
    /// Index 0 holds the player's buff icons and index 1 the enemy's, matching playerBuffList and
    /// enemyBuffList.
    /// </summary>
    [SerializeField]
    protected UIGrid[] _BuffGrids;
    [SerializeField]
    protected string buffPrefabName;
    /// <summary>
    /// Buff items currently shown per side; each entry is found again by its baseBuff when the buff
    /// is removed.
    /// </summary>
    protected List<UIBuffItem> playerBuffList = new List<UIBuffItem>();
    protected List<UIBuffItem> enemyBuffList = new List<UIBuffItem>();
    /// <summary>
    /// Pool of hidden buff items shared by both sides. OnRemoveBuff and ClearBuffItem fill it, and
    /// OnAddBuff takes from it before it instantiates a new prefab.
    /// </summary>
    protected Queue<UIBuffItem> emptyBuffQueue = new Queue<UIBuffItem>();

    /// <summary>
    /// Shows the round number during a round and the break-time caption during breaks, so both
    /// paths overwrite the same text.
    /// </summary>
    [SerializeField]
    protected UILabel _roundCountLabel;
    [SerializeField]
    private UILabel labelRoundTime;
    [SerializeField]
    protected UIBreakTimeButtonEvent _BreakTimeObject;
    [SerializeField]
    private GameObject skillSlotObj;

    #region TooltipUI
    [SerializeField]
    private GameObject _roundToolTip;
    [SerializeField]
    private UISprite _tooltipMoneySprite;
    [SerializeField]
    private UISprite _tooltipDrinkSprite;
    #endregion

    #region ReplayUI
    [SerializeField]
    private UIButton _captureButton;
    [SerializeField]
    private GameObject _replayObject;
    [SerializeField]
    private UIButton _reportButton;
    [SerializeField]
    private UIButton _reportButton_Exit;
    [SerializeField]
    private UIButton _exitButton;
    [SerializeField]
    private UIButton _exitButton_Exit;
    [SerializeField]
    private UIButton _replayButton;
    [SerializeField]
    private UIButton _gameSpeedButton;
    [SerializeField]
    private UILabel _gameSpeedLabel;
    [SerializeField]
    private GameObject _speedx1;
    [SerializeField]
    private GameObject _speedx2;
    [SerializeField]
    private UILabel _gameSpeedTitle;
    /// <summary>
    /// HUD objects hidden during capture mode and after a replay ends, and shown again when either
    /// is cleared.
    /// </summary>
    [SerializeField]
    private GameObject[] _hideObject;
    /// <summary>
    /// End-of-replay panel; SwitchReplayUI shows it only when the replay has finished.
    /// </summary>
    [SerializeField]
    private GameObject _exitReplayUIObject;
    [SerializeField]
    private UIInGameAutoMode autoMode;
    [SerializeField]
    private UILabel _guideMessageLabel;
    /// <summary>
    /// Length in seconds of the damage trail animation run by ProcDamage; each new DP loss restarts
    /// the trail at this value.
    /// </summary>
    [SerializeField]
    private float _DamageProcTime;
    #endregion

    [SerializeField]
    private EffectObject _superArmorFx;

    /// <summary>
    /// Container for the super-rich mission tooltips; shown only while _isShowSuperRichMission is
    /// set.
    /// </summary>
    [SerializeField]
    private GameObject _superRichMission;
    [SerializeField]
    private UIInGameSuperrichMissionTooltip _superRichMissionNormal;
    [SerializeField]
    private UIInGameSuperrichMissionTooltip _superRichMissionCount;

    [SerializeField]
    private GameObject captureUI;

    public UIBreakTimeButtonEvent breakTimeObject
    {
        get { return _BreakTimeObject != null ? _BreakTimeObject : null; }
    }

    /// <summary>
    /// Prefab names chosen by ShowDamageLabel: normal hit, critical hit and skill damage.
    /// </summary>
    public static readonly string DamageLabelPrefabName1 = "DamageLabelNormal";
    public static readonly string DamageLabelPrefabName2 = "DamageLabelCritical";
    public static readonly string DamageLabelPrefabName3 = "DamageLabelSkill";

    /// <summary>
    /// Write-only. Assigning a number rewrites the round label through the localized format string,
    /// and nothing reads it back.
    /// </summary>
    int currentRoundNumber 
    {
        set
        {
            if (_roundCountLabel != null)
            {
                _roundCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("InGame_Round_Normal_Desc", value);
            }
        }
    }

    /// <summary>
    /// True only when the match type is MatchHack. Under it round buttons, clinch, mega punch and
    /// the recovery widgets stay off, and only then do speed and capture take effect.
    /// </summary>
    bool IsException
    {
        get { return MonoSingleton<GameManager>.instance.matchType == MatchType.MatchHack; }
    }

    bool _isShowRoundButtons;
    /// <summary>
    /// Number of guard presses currently held, counting up to at most two. The player returns to
    /// idle only once every press is released.
    /// </summary>
    int guardPressCount;
    /// <summary>
    /// Seconds the recovery glow stays on. OnBoxerRecovery sets it to at least 0.5 and
    /// UpdateRecoveryFX runs it down.
    /// </summary>
    float _playerRecoveryFX;
    float _enemyRecoveryFX;
    GameType _curGameMode;
    bool _isShowSuperRichMission;
    bool ShowStaminaSignal;
    protected Coroutine guideMessageCoroutine;

    /// <summary>
    /// Read from the round state instead of being stored, so it is correct even when the panel is
    /// entered mid-break.
    /// </summary>
    public bool isBreakTime => MonoSingleton<GameManager>.instance.CheckRoundState(RoundState.RoundEnd);

    public bool isShowRoundButtons
    {
        get { return _isShowRoundButtons; }
        // The widgets are updated on every assignment, even with an unchanged value, so setting
        // the same value again re-runs the recovery, mission and super-rich checks.
        set {
            ShowHideRoundButtons(value);
            _isShowRoundButtons = value;
        }
    }

    /// <summary>
    /// Round clock visibility is the label's own active state, and it reads false when the label is
    /// unset.
    /// </summary>
    bool showRoundTime
    {
        get { return labelRoundTime != null ? labelRoundTime.gameObject.activeSelf : false; }
        set
        {
            if (labelRoundTime != null)
                labelRoundTime.gameObject.SetActive(value);
        }        
    }

    bool showGuideMessage
    {
        get { return _guideMessageLabel != null ? _guideMessageLabel.gameObject.activeSelf : false; }
        set
        {
            if (_guideMessageLabel != null)
                _guideMessageLabel.gameObject.SetActive(value);
        }
    }

    bool showClinchButton {
        get { return _clinchButton != null ? _clinchButton.gameObject.activeSelf : false; }
        set
        {
            if (_clinchButton != null)
                _clinchButton.gameObject.SetActive(value);
        }
    }

    bool showGameSpeedButton {
        get { return _gameSpeedButton != null ? _gameSpeedButton.gameObject.activeSelf : false; }
        set
        {
            if (_gameSpeedButton != null)
                _gameSpeedButton.gameObject.SetActive(value);
        }
    }

    bool showAutoMode {
        get { return (autoMode != null) ? autoMode.show : false; }
        set
        {
            if (autoMode != null) { autoMode.show = value; }
        }
    }

    bool showCaptureButton {
        get { return _captureButton != null ? _captureButton.gameObject.activeSelf : false; }
        set
        {
            if (_captureButton != null)
                _captureButton.gameObject.SetActive(value);
        }
    }

    bool showReplayVideo {
        get { return _replayObject != null ? _replayObject.activeSelf : false; }
        set
        {
            if (_replayObject != null)
                _replayObject.SetActive(value);
        }
    }

    /// <summary>
    /// The report and exit buttons share one flag, while the getter reports only the report button.
    /// </summary>
    bool showReportButton {
        get { return _reportButton != null ? _reportButton.gameObject.activeSelf : false; }
        set
        {
            if (_reportButton != null)
                _reportButton.gameObject.SetActive(value);
            if (_exitButton != null)
                _exitButton.gameObject.SetActive(value);
        }
    }

    bool showCaptureUI {
        get { return captureUI != null && captureUI.activeSelf; }
        set
        {
            if (captureUI != null)
                captureUI.SetActive(value);
        }
    }

    /// <summary>
    /// Hiding the recovery button also hides the remaining-count text and forces the ad button off,
    /// so the ad button never stays up alone.
    /// </summary>
    bool showRecoeryButton {
        get { return _recoveryButton != null && _recoveryButton.gameObject.activeSelf; }
        set
        {
            if (_recoveryButton != null) {
                _recoveryButton.gameObject.SetActive(value);
            }

            if (recoveryRemainText != null) {
                recoveryRemainText.gameObject.SetActive(value);
            }

            if (value == false) {
                showRecoveryAdButton = false;
            }
        }
    }

    bool showRecoveryAdButton {
        get { return recoveryAdButton != null && recoveryAdButton.gameObject.activeSelf; }
        set
        {
            // The ad button appears only if the paid recovery button is already visible, so
            // callers must set showRecoeryButton first. Each time it is shown, the impression is
            // logged and the ad name is stored on the ad manager.
            bool show = (showRecoeryButton && value);
            if (recoveryAdButton != null)
            {
                recoveryAdButton.gameObject.SetActive(show);
                if (show) {
                    LogManager.instance.UserAction(LogBase.ActionName.ADMOB_FUNCTION_SHOW, new[] { "InstantRecovery" });
                    MonoSingleton<Champion.Advertisement.AdManager>.instance.curAdName = "InstantRecovery";
                }
            }
        }
    }

    /// <summary>
    /// Guide overlay shown after an ad-paid recovery. Its state also decides whether
    /// RequestInstantRecovery resumes the game at once.
    /// </summary>
    bool showAdGuide {
        get { return recoveryAdGuide != null && recoveryAdGuide.activeSelf; }
        set
        {
            if (recoveryAdGuide != null)
            {
                recoveryAdGuide.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Clan fight mode replaces money with the clan's offence recovery drink throughout the
    /// recovery flow.
    /// </summary>
    public bool IsClanMode { get { return MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanFightMode; } }

    /// <summary>
    /// Boxer overload that resolves the side through GameManager.IsPlayer, so both lookups always
    /// return the same set for the same side.
    /// </summary>
    BoxerUiSet GetUiSet(Character boxer)
    {
        return GetUiSet(GameManager.IsPlayer(boxer));
    }

    BoxerUiSet GetUiSet(bool player)
    {
        return player ? _PlayerUI : _EnemyUI;
    }

    public BoxerUiSet GetUISet(bool player)
    {
        return player ? _PlayerUI : _EnemyUI;
    }

    /// <summary>
    /// Round start clears leftover recovery controls, so a finished knockdown leaves no touch
    /// buttons behind. Round end also removes the clinch button. Mission and super-rich mission
    /// widgets are re-evaluated in either case.
    /// </summary>
    private void ShowHideRoundButtons(bool show)
    {
        ShowRoundButton(show);

        if (show)
        {
            foreach (UIButton recovery in _recoveryTouchButton)
            {
                recovery.gameObject.SetActive(false);
            }
            showRecoeryButton = false;
        }
        else
        {
            _clinchButton.gameObject.SetActive(false);
        }


        TryShowUnexpectedMission(show);
        ApplyArcadeMissionUI();
        ShowSuperRichMissionUI(show);
    }

    /// <summary>
    /// Replay-only controls switched together. InitGameModeUI hides them all before a mode can turn
    /// some back on.
    /// </summary>
    private void ShowControlButton(bool show)
    {
        showGameSpeedButton = show;
        showCaptureButton = show;
        showReplayVideo = show;
        showGuideMessage = show;
        showAutoMode = show;
        showReportButton = show;
    }

    private void ShowRoundButton(bool show)
    {
        // IsException overrides the caller, so round controls stay hidden in that match type.
        show &= !IsException;

        if (toggleRounding != null)
        {
            toggleRounding.value = show;
        }
    }

    /// <summary>
    /// Starts with the capture UI, guide text and ad guide hidden. The round-button flag is written
    /// to the field directly, which skips ShowHideRoundButtons.
    /// </summary>
    void Awake()
    {
        _isShowRoundButtons = false;
        showCaptureUI = false;
        showGuideMessage = false;
        showAdGuide = false;

        guardPressCount = 0;
    }

    /// <summary>
    /// Copies the player's canEvade and canGuard into the buttons' enabled state. Does nothing
    /// while no player exists.
    /// </summary>
    public void RefreshActionButtonStates()
    {
        if (GameManager.player == null)
        {
            return;
        }

        _leftEvadeButton.isEnabled = GameManager.player.canEvade;
        _rightEvadeButton.isEnabled = GameManager.player.canEvade;
        _leftGuardButton.isEnabled = GameManager.player.canGuard;
    }

    /// <summary>
    /// Call order matters here. InitGameModeUI sets _curGameMode, which the replay check below
    /// reads, and listeners are attached last so that OnExit can detach them.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        // Each boxer's stamina widget is bound to its Character through the matching set.
        foreach (Character boxer in GameManager.boxers)
        {
            bool isPlayer = GameManager.IsPlayer(boxer);
            BoxerUiSet uiSet = GetUiSet(isPlayer);
            if (uiSet != null)
            {
                uiSet.SetTarget(boxer);                
            }
        }

        NpcCharacterData selected = MonoSingleton<Npc>.available ? MonoSingleton<Npc>.instance.selected : null;

        SetProfileImage(true, MonoSingleton<PCDataManager>.instance.ThumbnailUrl);
        SetFlagImage(true, MonoSingleton<PCDataManager>.instance.Country);
        // Each boxer's name and flag on its info, as the match's opponent cards take them (OpponentInfoPlayer, OpponentInfoTarget).
        _PlayerUI.info.SendMessage("InitUserData", MonoSingleton<GameManager>.instance.matchType, SendMessageOptions.DontRequireReceiver);
        _EnemyUI.info.SendMessage("InitUserData", MonoSingleton<GameManager>.instance.matchType, SendMessageOptions.DontRequireReceiver);
        // A photo match's corner is the player's own boxer or the house boxer: named as its result names it.
        if (MonoSingleton<GameManager>.instance.matchType == MatchType.PHOTO)
        {
            _PlayerUI.info.SendMessage("SetName", MonoSingleton<PhotoMatchManager>.instance.GetPlayerName(), SendMessageOptions.DontRequireReceiver);
        }

        // Entering during break time shows the break panel and hides the timer and round buttons;
        // otherwise the opposite applies.
        if (isBreakTime) {
            ShowBreakTimeObject();
            showRoundTime = false;
            isShowRoundButtons = false;
        }
        else {
            HideBreakTimeObject();
            showRoundTime = true;
            isShowRoundButtons = true;
        }

        // The rage and super-armor effects start from the boxers' current state instead of from
        // hidden.
        InitRageEffect(true);
        InitRageEffect(false);
        RefreshActionButtonStates();
        InitGameModeUI();
        InitMissionUI();
        ClearDamageEffect();
        CheckLowHpWarning();
        UpdateGameSpeedLabel();

        if(autoMode != null)
        {
            autoMode.Init();
        }

        if (_megaPunchGlow != null)
        {
            _megaPunchGlow.SetActive(false);
        }

        skillSlotObj.SetActive(false);

        // In replay mode the HUD is reset to the running-replay layout; elsewhere the replay exit
        // panel is hidden.
        if (_curGameMode == GameType.ReplayFightMode)
        {
            SwitchReplayUI(false);      //Enter되면 초기화로 int
        }
        else
        {
            _exitReplayUIObject.SetActive(false);
        }

        SetBoxerEventListener(true);
    }

    /// <summary>
    /// Adds or removes OnSuperArmor on each boxer's skill system. Adding twice would invoke the
    /// handler twice, so attach and detach must stay paired, as OnEnter and OnExit do.
    /// </summary>
    void SetBoxerEventListener(bool attach)
    {
        foreach (Character boxer in GameManager.boxers)
        {
            if (boxer == null)
                continue;

            if (attach)
            {
                if (boxer.skillSystem != null)
                    boxer.skillSystem.onSuperArmor += OnSuperArmor;
            }
            else
            {
                if (boxer.skillSystem != null)
                    boxer.skillSystem.onSuperArmor -= OnSuperArmor;
            }
        }
    }

    /// <summary>
    /// Runs on entry, on every new round and after capture mode is cleared. It first hides the
    /// replay controls, then lets the FightMode decide on auto mode, then applies the layout for
    /// the mode.
    /// </summary>
    private void InitGameModeUI()
    {
        ShowControlButton(false);

        _curGameMode = MonoSingleton<GameManager>.instance.curGameMode.ModeId;

        FightMode curMode = MonoSingleton<GameManager>.instance.curGameMode as FightMode;
        if (curMode != null)
        {
            showAutoMode = curMode.CanAutoMode();
        }

        switch (_curGameMode)
        {
            case GameType.TutorialFightMode:
                ApplyInGameTutorialUI();
                break;

            case GameType.ReplayFightMode:
                ApplyInGameReplayUI();
                break;

            case GameType.PhotoMatchFightMode:
                // Photo match blanks the opponent's images always, and the player's images too
                // unless the player uses their own character.
                if (!MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter) {
                    SetProfileImage(true, string.Empty);
                    SetFlagImage(true, string.Empty);
                }
                SetProfileImage(false, string.Empty);
                SetFlagImage(false, string.Empty);
                ApplyArcadeMissionUI();
                break;

            default:
                SetProfileImage(false, GetOpponentProfileImage());
                SetFlagImage(false, GetOpponentCountry());
                ApplyArcadeMissionUI();
                break;
        }
    }

    /// <summary>
    /// Source order: MatchHack uses the replay target profile, then the searched opponent data;
    /// anything else gets an empty string.
    /// </summary>
    string GetOpponentProfileImage() {
        if (MonoSingleton<GameManager>.instance.matchType == MatchType.MatchHack) {
            return ReplayService.matchTargetProfile.ProfileImgUrl;
        }

        if (MonoSingleton<GameManager>.instance.searchedData != null) {
            return MonoSingleton<GameManager>.instance.searchedData.Thumbnail_Url;
        }

        return string.Empty;
    }

    /// <summary>
    /// Same order as the profile lookup, with the selected NPC's country as a further fallback.
    /// </summary>
    string GetOpponentCountry()
    {
        if (MonoSingleton<GameManager>.instance.matchType == MatchType.MatchHack)
        {
            return ReplayService.matchTargetProfile.Country;
        }

        if (MonoSingleton<GameManager>.instance.searchedData != null)
        {
            return MonoSingleton<GameManager>.instance.searchedData.Country;
        }

        if (MonoSingleton<Npc>.instance.selected != null)
        {
            return MonoSingleton<Npc>.instance.selected.Country;
        }

        return string.Empty;
    }

    /// <summary>
    /// During the intro tutorial the player's thumbnail is left unchanged. The opponent's thumbnail
    /// is always set, even with an empty or null URL.
    /// </summary>
    void SetProfileImage(bool player, string url)
    {
        BoxerUiSet uiSet = GetUiSet(player);
        if (uiSet == null || uiSet.flag == null)
            return;

        if (player && MonoSingleton<IntroTutorialManager>.instance.use)
        {
            return;
        }

        MarlboroExtension.SetThumbnailImage(this, uiSet.profileImg, url);
    }

    /// <summary>
    /// During the intro tutorial the player's flag uses the tutorial's country code instead of the
    /// one passed in.
    /// </summary>
    void SetFlagImage(bool player, string country)
    {
        UIRoundPanel.BoxerUiSet uiSet = GetUiSet(player);
        if (uiSet == null || uiSet.flag == null)
            return;

        if (player && MonoSingleton<IntroTutorialManager>.instance.use)
        {
            country = MonoSingleton<IntroTutorialManager>.instance.countryCode;
        }

        uiSet.flag.SetFlagImage(country);
    }

    /// <summary>
    /// Fills the unexpected mission text when a mission status exists, looking up the NPC mission
    /// by NpcMission_Idx. It then decides whether the super-rich mission block applies this match.
    /// </summary>
    void InitMissionUI() {
        Marlboro.UnexpectedMission.UnexpectedMissionStatus missionStatus = MatchService.GetUnexpectedMissionStatus();
        if (missionStatus != null)
        {
            var missionData = BaseTable<System.Collections.Generic.KeyValuePair<byte, int>, Marlboro.UnexpectedMission.UnexpectedMissionData, Marlboro.UnexpectedMission.UnexpectedMissionContainer, Marlboro.UnexpectedMission.UnexpectedMissionTable>.Items[new System.Collections.Generic.KeyValuePair<byte, int>(missionStatus.DifficultGroup, missionStatus.NpcMission_Idx)];
            var npcMissionData = BaseTable<int, Marlboro.NpcMission.NpcMissionData, Marlboro.NpcMission.NpcMissionContainer, Marlboro.NpcMission.NpcMissionTable>.Items[missionStatus.NpcMission_Idx];
            unexpectedMissionText.text = UIUnexpectedMissionPopup.GetMissionDesc(npcMissionData, true);
            
        }

        TryShowUnexpectedMission(true);

        // The super-rich mission applies only to LeagueFight with an active mission. Count
        // missions and normal missions each use their own tooltip, and the chosen one is
        // registered with the mission manager.
        if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive && _curGameMode == GameType.LeagueFight)
        {
            // Remembered so that ShowSuperRichMissionUI can hide the block at round end and
            // restore it at round start.
            _isShowSuperRichMission = true;

            if (MonoSingleton<SuperrichMissionManager>.instance.IsCountMission)
            {
                _superRichMissionCount.gameObject.SetActive(true);
                _superRichMissionCount.InitMission(MonoSingleton<SuperrichMissionManager>.instance.MissionName, MonoSingleton<SuperrichMissionManager>.instance.MissionValue);
                MonoSingleton<SuperrichMissionManager>.instance.SetIngameTooltip(_superRichMissionCount);
                _superRichMissionNormal.gameObject.SetActive(false);
            }
            else
            {
                _superRichMissionCount.gameObject.SetActive(false);
                _superRichMissionNormal.gameObject.SetActive(true);
                _superRichMissionNormal.InitMission(MonoSingleton<SuperrichMissionManager>.instance.MissionName, MonoSingleton<SuperrichMissionManager>.instance.MissionValue);
                MonoSingleton<SuperrichMissionManager>.instance.SetIngameTooltip(_superRichMissionNormal);
            }

        }
        else
        {
            _isShowSuperRichMission = false;
        }

        ShowSuperRichMissionUI(true);
    }

    /// <summary>
    /// Shown only when requested and when this match has a super-rich mission.
    /// </summary>
    private void ShowSuperRichMissionUI(bool show)
    {
        if (show && _isShowSuperRichMission)
        {
            _superRichMission.SetActive(true);
        }
        else
        {
            _superRichMission.SetActive(false);
        }
    }

    /// <summary>
    /// Break time reuses the round label for its caption. RefreshNewRound or UpdateRoundText puts
    /// the round number back afterwards.
    /// </summary>
    void ShowBreakTimeObject() {
        if (_BreakTimeObject == null)
            return;

        _BreakTimeObject.Show();

        if (_roundCountLabel != null)
        {
            _roundCountLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGame_Round_BreakTime_Desc");
        }

  
    }

    /// <summary>
    /// Clears the round label, so until the round number is written again the label stays empty.
    /// </summary>
    void HideBreakTimeObject() {
        if (_BreakTimeObject != null)
            _BreakTimeObject.Hide();

        if (_roundCountLabel != null)
        {
            _roundCountLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Rage takes precedence over super armor: if both are set, only rage is shown. SuperArmorFlag
    /// is reset to null first, marking the cached armor state as unknown. Both GameManager.player
    /// and GameManager.enemy must exist.
    /// </summary>
    public void InitRageEffect(bool isPlayer)
    {
        Character c = isPlayer ? GameManager.player : GameManager.enemy;
        BoxerUiSet uiset = isPlayer ? _PlayerUI : _EnemyUI;
        uiset.SuperArmorFlag = null;       // reset..
        
        if (c.isRage)
        {
            RoundPanelExtension.SetActiveSuperArmor(uiset, false);
            RoundPanelExtension.SetActiveRageEffect(uiset, c.isRage);
        }
        else if (c.isSuperArmor)
        {
            RoundPanelExtension.SetActiveRageEffect(uiset, false);
            RoundPanelExtension.SetActiveSuperArmor(uiset, c.isSuperArmor);
        }
        else
        {
            RoundPanelExtension.SetActiveRageEffect(uiset, false);
            RoundPanelExtension.SetActiveSuperArmor(uiset, false);
        }
    }

    /// <summary>
    /// Buff items are matched by baseBuff.Equals, so adding the same buff twice is ignored.
    /// </summary>
    public void OnAddBuff(BuffObject buffData)
    {
        bool isPlayer = GameManager.IsPlayer(buffData.target);
        UIGrid uiSet = isPlayer ? _BuffGrids[0] : _BuffGrids[1];
        List<UIBuffItem> list = isPlayer ? playerBuffList : enemyBuffList;

        GameObject buffItem = null;

        bool alreadyExist = list.Exists(x => x.baseBuff != null && x.baseBuff.Equals(buffData));

        if (alreadyExist)
        {
            return;
        }


        // Reuses a pooled item when one exists. The pool is shared between the sides, so the item
        // is moved under this side's grid.
        if (emptyBuffQueue.Count == 0)
        {
            buffItem = GameObjectUtils.AttatchObject(uiSet.transform, MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, buffPrefabName));
        }
        else
        {
            UIBuffItem item = emptyBuffQueue.Dequeue();
            // A destroyed pooled item makes the call give up without showing the buff.
            if (item == null)
                return;
            item.Reset();
            buffItem = item.gameObject;
            buffItem.transform.parent = uiSet.transform;
            // Deactivating before activating forces a real inactive-to-active transition, so the
            // item's enable callbacks run even if it was still active.
            if (buffItem.activeSelf)
            {
                buffItem.SetActive(false);
            }
            buffItem.SetActive(true);
        }
        if (buffItem == null)
            return;
        
        UIBuffItem buff = buffItem.GetComponent<UIBuffItem>();
        buff.Initialization(buffData);

        list.Add(buff);

        // Buffs added outside a round stay hidden until OnActiveBuff(true) turns them on.
        if (buffItem != null && !GameManager.rounding)
        {
            buffItem.SetActive(false);
        }

        // Reposition lays out the grid again because its children changed.
        if (uiSet != null)
        {
            uiSet.Reposition();
        }
    }

    /// <summary>
    /// Unknown buffs are ignored. A found item is removed from its list, reset, hidden and returned
    /// to the shared pool.
    /// </summary>
    public void OnRemoveBuff(BuffObject buffData)
    {
        bool isPlayer = GameManager.IsPlayer(buffData.target);
        UIGrid uiSet = isPlayer ? _BuffGrids[0] : _BuffGrids[1];
        List<UIBuffItem> list = isPlayer ? playerBuffList : enemyBuffList;

        
        UIBuffItem buff = list.Find(x => x.baseBuff != null && x.baseBuff.Equals(buffData));
        if (buff == null)
            return;

        list.Remove(buff);

        buff.Reset();

        buff.gameObject.SetActive(false);
        emptyBuffQueue.Enqueue(buff);

        if (uiSet != null)
        {
            uiSet.Reposition();
        }
    }

    /// <summary>
    /// Returns every displayed buff item to the pool on exit, so the next entry starts empty but
    /// keeps the created objects.
    /// </summary>
    private void ClearBuffItem() {
        for (int i = 0; i < playerBuffList.Count; i++) {
            emptyBuffQueue.Enqueue(playerBuffList[i]);
            playerBuffList[i].gameObject.SetActive(false);
            playerBuffList[i].Reset();
        }
        playerBuffList.Clear();

        for (int i = 0; i < enemyBuffList.Count; i++) {
            emptyBuffQueue.Enqueue(enemyBuffList[i]);
            enemyBuffList[i].gameObject.SetActive(false);
            enemyBuffList[i].Reset();
        }
        enemyBuffList.Clear();
    }

    /// <summary>
    /// Shows or hides every current buff icon without changing the lists.
    /// </summary>
    public void OnActiveBuff(bool active)
    {
        for (int i = 0; i < playerBuffList.Count; i++)
        {
            playerBuffList[i].gameObject.SetActive(active);
        }
        for (int i = 0; i < enemyBuffList.Count; i++)
        {
            enemyBuffList[i].gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Tutorial layout: the evade and guard buttons are forced on, pause and clinch off, and the
    /// round timer, round label and mission are hidden. The opponent's flag is set only when an NPC
    /// is selected.
    /// </summary>
    public void ApplyInGameTutorialUI()
    {
        showGuideMessage = false;

        NpcCharacterData selected = MonoSingleton<Npc>.available ? MonoSingleton<Npc>.instance.selected : null;
        if (selected != null)
        {
            SetProfileImage(false, null);
            SetFlagImage(false, selected.Country);
        }

        bool showEvadeButton = true;
        // The mega punch follows the player's canUseMegaPunch. OnMegaPunchButtonEnable changes
        // nothing outside a round.
        OnMegaPunchButtonEnable(showEvadeButton && (GameManager.player.canUseMegaPunch));

        bool showEvade = true;
        _leftEvadeButton.gameObject.SetActive(showEvade);
        _rightEvadeButton.gameObject.SetActive(showEvade);


        bool showGuardButton = true;
        _leftGuardButton.gameObject.SetActive(showGuardButton);
        _pauseButton.gameObject.SetActive(false);
        bool showClinchButton = false;
        if (!showClinchButton) _clinchButton.gameObject.SetActive(showClinchButton);
        TryShowUnexpectedMission(false);
        showRoundTime = false;
        _roundCountLabel.text = string.Empty;
    }

    /// <summary>
    /// Replay layout turns on the speed, capture, replay and report controls, and keeps the capture
    /// overlay if capture mode is still on.
    /// </summary>
    public void ApplyInGameReplayUI() {

        showGameSpeedButton = true;
        showCaptureButton = true;
        showReplayVideo = true;
        showReportButton = true;

        showCaptureUI = ReplayManager.isCaptureMode;
        ShowRoundButton(false);
        
        SetProfileImage(false, GetOpponentProfileImage());
        SetFlagImage(false, GetOpponentCountry());
    }

    /// <summary>
    /// Teardown mirrors OnEnter: effects and damage labels are despawned, buff items are pooled,
    /// capture mode is cleared and the super-armor listeners are detached before the base class
    /// exits.
    /// </summary>
    public override void OnExit()
    {
        MonoSingleton<UIPanelManager>.instance.HideEffect();
        ClearDamageEffect();
        ClearBuffItem();
        OnCaptureClear();

        SetBoxerEventListener(false);
        
        base.OnExit();
    }

    /// <summary>
    /// Despawns every pooled damage label and effect at once.
    /// </summary>
    public void ClearDamageEffect()
    {
        PoolExtension.DespawnAll(PoolExtension.PoolName.DamageEffect);
    }

    /// <summary>
    /// The icon shows the boxer's mega-punch skill data, or null when the boxer has none. The
    /// button exists only if the boxer has a mega punch, and it is enabled only while the punch can
    /// be used.
    /// </summary>
    private void SetMegaPunchButton(Character boxer)
    {
        bool isPlayer = GameManager.IsPlayer(boxer);

        UIButton button = isPlayer ? _megaPunchButton : _megaPunchButton_enemy;
        UITexture texture = isPlayer ? _megaPunchPC : _megaPunchNPC;

        if (texture != null)
        {
            BaseSkillItem skill = boxer.skillSystem.megapunchSkill;
            SkillItemData data = skill != null ? skill.data : null;
            texture.Set(data);
        }

        if (button != null)
        {
            button.gameObject.SetActive(boxer.hasMegaPunch);
            button.isEnabled = boxer.canUseMegaPunch;
        }
    }


    /// <summary>
    /// Runs whenever the panel becomes active. If the player is already down at that moment, the
    /// boxers are shown and the recovery purchase flow opens on its own, unless the maximum-level
    /// tutorial is showing.
    /// </summary>
    void OnEnable()
    {
        showClinchButton = false;
        foreach (var boxer in GameManager.boxers)
        {
            SetMegaPunchButton(boxer);
        }
        if(GameManager.player.isDown)
        {
            MonoSingleton<GameManager>.instance.curGameMode.ShowBoxers();
            if(!MonoSingleton<CheckMaximumLvTutorial>.instance.showMaximumLvTutorial)
                OnRecoveryClick();
        }
        TryShowUnexpectedMission(false);
    }

    /// <summary>
    /// Resets the held guard count so presses still counted when the panel went inactive do not
    /// keep later guard releases from returning the player to idle.
    /// </summary>
    void OnDisable()
    {
        guardPressCount = 0;
    }

    /// <summary>
    /// During a Dodge mission the evade buttons are hidden, and during a Guard mission the guard
    /// button. Buttons that are already hidden stay hidden, so this only ever removes controls.
    /// Skipped during break time.
    /// </summary>
    void ApplyArcadeMissionUI()
    {
        if (isBreakTime)
            return;

        if (MonoSingleton<Npc>.instance.selectedMission != null)
        {
            bool isShow = true;

            bool isDodgeMission = MonoSingleton<Npc>.instance.selectedMission.MissionType == NpcMissionType.Dodge;
            bool showEvadeButtonForDodgeMission = !isDodgeMission && isShow;

            if (_leftEvadeButton.gameObject.activeSelf)
            {
                _leftEvadeButton.gameObject.SetActive(showEvadeButtonForDodgeMission);
            }
            if (_rightEvadeButton.gameObject.activeSelf)
            {
                _rightEvadeButton.gameObject.SetActive(showEvadeButtonForDodgeMission);
            }

            bool isGuardMission = MonoSingleton<Npc>.instance.selectedMission.MissionType == NpcMissionType.Guard;
            bool showGuardButtonForGuardMission = !isGuardMission && isShow;

            if (_leftGuardButton.gameObject.activeSelf)
            {
                _leftGuardButton.gameObject.SetActive(showGuardButtonForGuardMission);
            }
        }
    }

    /// <summary>
    /// currentRoundCount is zero-based, so a count of 0 shows round 1.
    /// </summary>
    public void RefreshNewRound()
    {
        currentRoundNumber = MonoSingleton<GameManager>.instance.currentRoundCount + 1;
        showRoundTime = true;
        
        ResetRoundTimeText();

        InitGameModeUI();
    }

    /// <summary>
    /// Shows the full configured round length, truncated and padded to at least two digits, or the
    /// infinity symbol. For example, a roundTime of 180.0 shows 180 and 9.5 shows 09.
    /// </summary>
    void ResetRoundTimeText()
    {
        if (labelRoundTime == null)
            return;

        if (GameTime.isInfiniteTime)
        {
            labelRoundTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Symbol_Infinite");
        }
        else
        {
            labelRoundTime.text = string.Format("{0:00}", (int)MonoSingleton<Constants>.instance.roundTime);
        }
    }

    /// <summary>
    /// Same format as ResetRoundTimeText, but from the time left. For example, 9.7 seconds left
    /// shows 09, so the label reads 00 during the final second.
    /// </summary>
    void UpdateRoundTimeText()
    {
        if (labelRoundTime == null)
            return;

        if (GameTime.isInfiniteTime)
        {
            labelRoundTime.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Symbol_Infinite");
            return;
        }
        labelRoundTime.text = string.Format("{0:00}", (int)GameTime.leftRoundTime);
    }

    #region Callbacks
    /// <summary>
    /// Input handlers below ignore presses outside an active round, and each accepted press also
    /// reports player activity to GameManager.
    /// </summary>
    public void OnLeftEvadePress()
    {
        if (GameManager.rounding == false)
            return;

        InputManager.OnEvadeButtonPressed(true);
        GameManager.OnPlayerInput();
    }

    public void OnLeftEvadeRelease()
    {
        if (GameManager.rounding == false)
            return;
    }

    public void OnRightEvadePress()
    {
        if (GameManager.rounding == false)
            return;

        InputManager.OnEvadeButtonPressed(false);
        GameManager.OnPlayerInput();
    }

    public void OnRightEvadeRelease()
    {
        if (GameManager.rounding == false)
            return;
    }

    public void OnGuardPress()
    {
        if (GameManager.rounding == false)
            return;

        // Only the first two overlapping presses issue Block. With two fingers on guard the count
        // is 2, and a third press only reports input.
        if (guardPressCount < 2)
        {
            // Guard.
            if (GameManager.player)
            {
                GameManager.player.Command(CommandID.Block);
            }

            InputManager.OnButtonPressed();
            guardPressCount++;
        }
        GameManager.OnPlayerInput();
    }

    public void OnGuardRelease()
    {
        if (GameManager.rounding == false)
        {
            guardPressCount = guardPressCount - 1 < 0 ? 0 : guardPressCount - 1;
            return;
        }

        // The decrement stops at zero, so extra releases cannot make the count negative. With one
        // press still held the player keeps blocking.
        guardPressCount = guardPressCount - 1 < 0 ? 0 : guardPressCount - 1;
        Character player = GameManager.player;
        if (!player || guardPressCount > 0)
        {
            return;
        }

        // A running block is ended with an Idle command, and a block that is only queued is
        // cancelled.
        if (player.CheckState(BoxerState.Block))
        {
            player.Command(CommandID.Idle);
        }
        else if (player.CheckQueueCommand(CommandID.Block))
        {
            player.ClearQueuedCommands();
        }
    }

    /// <summary>
    /// Ignored under IsException, so the clinch button never appears in that match type.
    /// </summary>
    void OnClinchButtonEnable(bool isEnable)
    {
        if (IsException)
            return;

        _clinchButton.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// A groggy player cannot start a clinch.
    /// </summary>
    void OnClinchClick()
    {
        if (GameManager.rounding == false || GameManager.player.isGroggy)
            return;

        InputManager.OnClinchButtonPressed();
        GameManager.OnPlayerInput();
    }

    public void OnMegaPunchClick()
    {
        if (GameManager.rounding == false)
            return;

        // Rejected while either boxer is clinching, while the player is being hit or is groggy, or
        // with less than one second left in the round.
        if (GameManager.player.isClinching || GameManager.enemy.isClinching || GameManager.player.CheckState(BoxerState.Hit) || GameManager.player.isGroggy || GameTime.leftRoundTime < 1.0f)
            return;


        InputManager.OnMegaPunchButtonPressed();
        GameManager.OnPlayerInput();
    }

    /// <summary>
    /// Drives the glow and the player's button. Outside a round or under IsException it changes
    /// nothing.
    /// </summary>
    void OnMegaPunchButtonEnable(bool isEnable)
    {
        if (!GameManager.rounding) return;

        if (IsException)
            return;

        if (_megaPunchGlow != null)
            _megaPunchGlow.SetActive(isEnable);

        if (_megaPunchButton)
            _megaPunchButton.isEnabled = isEnable;
    }

    void OnMegaPunchButtonEnable_Enemy(bool isEnable)
    {
        if (!GameManager.rounding) return;

        if (IsException)
            return;

        if (_megaPunchButton_enemy != null)
            _megaPunchButton_enemy.isEnabled = isEnable;
    }

    /// <summary>
    /// Entering rage enables the sender's mega-punch button only if that boxer can use it now. The
    /// rage effect is always shown.
    /// </summary>
    void OnRage(Character sender)
    {
        if (GameManager.IsPlayer(sender) && sender.canUseMegaPunch)
        {
            OnMegaPunchButtonEnable(true);
        }
        else if (!GameManager.IsPlayer(sender) && sender.canUseMegaPunch)
        {
            OnMegaPunchButtonEnable_Enemy(true);
        }

        RoundPanelExtension.SetActiveRageEffect(GetUiSet(sender), true);
    }

    /// <summary>
    /// When rage ends, the sender's button is always disabled and the effect removed.
    /// </summary>
    void OnRageEnd(Character sender)
    {
        BoxerUiSet uiSet = GetUiSet(sender);

        if (GameManager.IsPlayer(sender))
        {
            OnMegaPunchButtonEnable(false);
        }
        else if (!GameManager.IsPlayer(sender))
        {
            OnMegaPunchButtonEnable_Enemy(false);
        }

        RoundPanelExtension.SetActiveRageEffect(uiSet, false);
    }

    /// <summary>
    /// WarnFlag caches the last warning state per side. Null means it was never set, so the first
    /// call always applies; after that the effect changes only when the state flips.
    /// </summary>
    void CheckHPWarning(Character target, bool state)
    {
        BoxerUiSet uiSet = GetUiSet(target);
        if (uiSet == null)
            return;

        if (!uiSet.WarnFlag.HasValue || uiSet.WarnFlag.Value != state)
        {
            RoundPanelExtension.SetActiveWarnffect(uiSet, state);
            uiSet.WarnFlag = state;
        }
    }

    /// <summary>
    /// When super armor ends, the rage effect is restored to the boxer's current rage state,
    /// because InitRageEffect shows only one of the two.
    /// </summary>
    void OnSuperArmor(Character sender, bool active, bool megapunch)
    {
        BoxerUiSet uiSet = GetUiSet(sender);
        if (uiSet == null) return;

        RoundPanelExtension.SetActiveSuperArmor(uiSet, active);
        if (!active)
        {
            RoundPanelExtension.SetActiveRageEffect(uiSet, sender.isRage);
        }
    }

    public void OnPause()
    {
        if (MonoSingleton<GameManager>.instance != null)
        {
            MonoSingleton<GameManager>.instance.OnPause();
        }

        InputManager.OnButtonPressed();
    }

    /// <summary>
    /// Recovery is available while the count used this match is below MAX_INSTANT_HP_RECOVERY. With
    /// a maximum of 3, counts 0 to 2 pass and 3 fails. Clan mode also needs at least one offence
    /// recovery drink.
    /// </summary>
    bool CheckImmediatelyRecovery()
    {
        int immediatelyCount = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.MAX_INSTANT_HP_RECOVERY];
        if (IsClanMode) {
            return MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount < immediatelyCount && MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRecoveryDrink > 0;
        } else {
            return MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount < immediatelyCount;
        }
    }

    /// <summary>
    /// Called when the player's down state starts and ends. If the downed boxer's HP is zero or
    /// below, or under IsException, every recovery control is hidden.
    /// </summary>
    public void SetDownUI(bool isOn)
    {
        bool gameisOver = MonoSingleton<GameManager>.instance.downPlayer != null && MonoSingleton<GameManager>.instance.downPlayer.curHP <= 0;
        if (IsException || gameisOver) {
            showRecoeryButton = false;
            foreach (UIButton btn in _recoveryTouchButton) {
                btn.gameObject.SetActive(false);
            }
        }
        else {
            bool canRecovery = CheckImmediatelyRecovery();
            // The paid button shows only when recovery is allowed, the UI is switching on and the
            // match is not a photo match. The ad button is set after it because it requires the
            // paid button.
            showRecoeryButton = canRecovery && isOn && MonoSingleton<GameManager>.instance.isPhotoMatch == false;
            showRecoveryAdButton = MonoSingleton<GameManager>.instance.CanInstantRecoveryWithAd();

            if (tableRecoveryButtons != null) {
                tableRecoveryButtons.Reposition();
            }

            if (canRecovery) {
                // Remaining uses shown to the player: a maximum of 3 with 1 used displays 2.
                int immediatelyMaxCount = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.MAX_INSTANT_HP_RECOVERY];
                int immediatelyCurCount = MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount;
                int immediatelyRemainCount = immediatelyMaxCount - immediatelyCurCount;
                recoveryRemainText.DoRefresh(immediatelyRemainCount);
            }

            SetRecoveryUI(isOn, false);
            ApplyRecoveryButton();
        }
    }

    /// <summary>
    /// The touch-to-recover buttons and the guide message follow isOn, and the message text depends
    /// on isClinch. Under IsException nothing changes.
    /// </summary>
    public void SetRecoveryUI(bool isOn, bool isClinch)
    {
        bool skip = true;

        if (IsException)
            return;

        if (_recoveryTouchButton != null && _recoveryTouchButton.Length > 0) {
            foreach (UIButton recoveryTouchButton in _recoveryTouchButton) {
                recoveryTouchButton.gameObject.SetActive(isOn);
            }
        }

        if (UISystemMessage.instance != null)
        {
            if (isOn)
            {
                string msg = null;
                if (isClinch)
                {
                    msg = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("InGameRound_HeartButtonUseGuide_ForClinch"), 0);
                } else
                {
                    msg = string.Format(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Tutorial_Guide_000_CTR_001"), 0);
                }

                // The guide stays up for Mathf.Infinity until the empty write below clears it.
                UISystemMessage.instance.Write(msg, Mathf.Infinity, 1.0f);
            }
            else
            {
                UISystemMessage.instance.Write(string.Empty, 0.0f);
            }
        }

        // skip is always true, so this passes !isOn: round buttons are hidden while the recovery
        // UI is up and come back when it goes away.
        ShowRoundButton(!(isOn == skip));
    }

    /// <summary>
    /// Clan mode shows the drink stock without a money icon. Otherwise the icon is cash when
    /// INSTANT_HP_RECOVERY_PAY_ID is above zero and gold when it is not, and the price depends on
    /// how many recoveries were already used.
    /// </summary>
    private void ApplyRecoveryButton() {
        if (IsClanMode) {
            recoveryMoneySprite.cachedGameObject.SetActive(false);
            recoveryMoneyText.text = MonoSingleton<ClanManager>.instance.myClanInventory.OffenceRecoveryDrink.ToString("n0");
        }
        else {
            int immediatelyMaxCount = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.MAX_INSTANT_HP_RECOVERY];
            bool isCash = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.INSTANT_HP_RECOVERY_PAY_ID] > 0 ? true : false;
            long money = CommonLogicFunc.CalcImmediatelyRecoveryMoeny(MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);

            recoveryMoneySprite.cachedGameObject.SetActive(true);
            recoveryMoneySprite.spriteName = MarlboroExtension.GetPriceIconName(isCash ? eMoneyType.Cash : eMoneyType.Gold);
            recoveryMoneyText.text = ((int)money).ToString("n0");
        }
    }

    /// <summary>
    /// Consumes one clan offence recovery drink on the server. A successful reply that reports the
    /// item as used revives the player, counts the recovery and marks the clan inventory for
    /// refresh. A failed request brings the button back, and the game resumes in every case.
    /// </summary>
    private void OnDrinkDownRecovery() {
        MonoSingleton<ClanManager>.instance.RequestConsumeClanItem(MonoSingleton<ClanManager>.instance.ClanIdx, MonoSingleton<PCDataManager>.instance.MEMBER_IDX, 0, eIAPGoodsType.ClanOffenceRecoveryDrink, (MaldivesResult result, bool useSuccess) => {
            if (result.isSuccess) {
                if (useSuccess) {
                    GameManager.player.ApplyForceDownRecovery(false);
                    GameManager.player.gameResultAttribute.DownRecoveryCount++;
                    MonoSingleton<ClanManager>.instance.isNeedRefreshClanInventory = true;
                }
            }
            else {
                showRecoeryButton = true;
            }

            MonoSingleton<GameManager>.instance.Resume(false);
        });
    }

    /// <summary>
    /// Proceeds only when UIPopupShortcut.CheckMoney accepts the price in the chosen currency.
    /// </summary>
    private void DownRecovery(bool isCash, long value) {
        if (UIPopupShortcut.CheckMoney(value, isCash)) {
            showRecoeryButton = false;
            RequestInstantRecovery(false);
        }
        else {
            MonoSingleton<GameManager>.instance.Resume(false);
        }
    }

    /// <summary>
    /// The button is hidden before the request so it cannot be pressed again while the reply is
    /// pending. The used count and the ad flag are sent with the request.
    /// </summary>
    private void RequestInstantRecovery(bool ad)
    {
        showRecoeryButton = false;
        MatchService.DownRecovery(
            MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount,
            ad,
            result =>
            {
                if (result.isSuccess)
                {
                    GameManager.player.ApplyForceDownRecovery(false);
                    GameManager.player.gameResultAttribute.DownRecoveryCount++;

                    // After an ad-paid recovery the guide is shown and the resume waits for
                    // OnAdGuideComplete. The third argument makes the delay run on unscaled time,
                    // unaffected by Time.timeScale.
                    showAdGuide = ad;
                    if (showAdGuide) {
                        DOVirtual.DelayedCall(recoverAdGuideDuration, OnAdGuideComplete, true);
                    }
                }
                else
                {
                    // A failed request shows the button again so the player can retry.
                    showRecoeryButton = true;
                }

                // Without the ad guide the game resumes at once, whether the request succeeded or
                // failed.
                if (!showAdGuide) {
                    MonoSingleton<GameManager>.instance.Resume(false);
                }
            });
    }

    /// <summary>
    /// Ends the ad guide and resumes the match that the recovery request left paused.
    /// </summary>
    public void OnAdGuideComplete() {
        showAdGuide = false;
        MonoSingleton<GameManager>.instance.Resume(false);
    }

    public void OnProvokeClick()
    {
        if (MonoSingleton<GameManager>.available == false)
        {
            return;
        }

        MonoSingleton<GameManager>.instance.Provoke();
    }

    /// <summary>
    /// The match is paused before the ad-paid request; RequestInstantRecovery or OnAdGuideComplete
    /// resumes it.
    /// </summary>
    public void OnAdRecoveryClick(){
        MonoSingleton<GameManager>.instance.Pause();
        RequestInstantRecovery(true);
    }

    /// <summary>
    /// Pauses the match, then picks a payment path. Clan mode asks the player to confirm spending
    /// one drink, cash pricing asks them to confirm the diamond cost, and gold pricing charges at
    /// once without a popup. Each popup's cancel resumes the match through OnCancel.
    /// </summary>
    public void OnRecoveryClick()
    {
        if (CheckImmediatelyRecovery() == false)
            return;

        MonoSingleton<GameManager>.instance.Pause();
        if (IsClanMode) {
            UIPopupActivity.OnClickAction ok = OnDrinkDownRecovery;
            UIPopupActivity.OnClickAction cancel = OnCancel;

            int immediatelyMaxCount = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.MAX_INSTANT_HP_RECOVERY];
            Intent outData = new Intent();
            outData.AddIntentData("ReaffirmedType", eReaffirmedType.Clan_Drink);
            outData.AddIntentData("ResourceType", eResourceType.Drink);
            outData.AddIntentData("COST", 1);
            outData.AddIntentData("MAX_VALUE", immediatelyMaxCount);
            outData.AddIntentData("CURRENT_VALUE", MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
            outData.AddIntentData("ON_OK", ok);
            outData.AddIntentData("ON_CANCEL", cancel);

            UIPopupUtil.ShowPopup("CommonReaffirmedPopup", outData, true);
        } else {
            bool isCash = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.INSTANT_HP_RECOVERY_PAY_ID] > 0 ? true : false;
            long money = CommonLogicFunc.CalcImmediatelyRecoveryMoeny(MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
            if (isCash) {
                UIPopupActivity.OnClickAction ok = OnConfirmationDownRecovery;
                UIPopupActivity.OnClickAction cancel = OnCancel;

                int immediatelyMaxCount = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.MAX_INSTANT_HP_RECOVERY];
                Intent outData = new Intent();
                outData.AddIntentData("ReaffirmedType", eReaffirmedType.DownRecoveryNow);
                outData.AddIntentData("ResourceType", eResourceType.Diamond);
                outData.AddIntentData("COST", (int)money);
                outData.AddIntentData("MAX_VALUE", immediatelyMaxCount);
                outData.AddIntentData("CURRENT_VALUE", MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);
                outData.AddIntentData("ON_OK", ok);
                outData.AddIntentData("ON_CANCEL", cancel);

                UIPopupUtil.ShowPopup("CommonReaffirmedPopup", outData, true);
            } else {
                DownRecovery(isCash, money);
            }
        }
    }

    void OnCancel()
    {
        // Resume game
        MonoSingleton<GameManager>.instance.Resume(false);
    }

    /// <summary>
    /// Price and currency are worked out again at confirmation time, from the used count at that
    /// moment.
    /// </summary>
    void OnConfirmationDownRecovery()
    {
        bool isCash = (int)(BaseTable<Marlboro.Constants.ConstantsType, double, Marlboro.Constants.ConstantContainer, Marlboro.Constants.ConstantTable>.Instance)[Marlboro.Constants.ConstantsType.INSTANT_HP_RECOVERY_PAY_ID] > 0 ? true : false;
        long money = CommonLogicFunc.CalcImmediatelyRecoveryMoeny(MonoSingleton<GameManager>.instance.playerCurrentImmediatelyCount);

        DownRecovery(isCash, money);
    }

    /// <summary>
    /// A recovery touch records one tap and is sent as a left evade press; it is ignored under
    /// IsException.
    /// </summary>
    public void OnRecoveryTouchClick()
    {
        if (IsException) return;

        if (MonoSingleton<GameManager>.available)
        {
            MonoSingleton<GameManager>.instance.recoveryTouchCount = 1;
        }

        InputManager.OnEvadeButtonPressed(true);
        GameManager.OnPlayerInput();
    }

    /// <summary>
    /// Speed changes are refused with a toast at round end before the replay has finished, and
    /// outside a round unless the game is paused. After those checks only MatchHack reaches
    /// SetGameSpeedBoost, and always with true.
    /// </summary>
    public void OnGameSpeedClick()
    {
        //일반 인게임 바속조절 불가능
        if (GameManager.roundEnd && MonoSingleton<ReplayManager>.instance.isEndGame == false)
        {
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotNow");
            var toast = Toast.Create(message);
            toast.Show();
            return;
        }
        else if (GameManager.roundEnd == false && GameManager.rounding == false && GameManager.roundPaused == false)
        {
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotNow");
            var toast = Toast.Create(message);
            toast.Show();
            return;
        }

        if (!IsException)
            return;

        bool bGameSpeedOn = false;
        switch (MonoSingleton<GameManager>.instance.matchType)
        {
            case MatchType.MatchHack:
                {
                    bGameSpeedOn = true;
                }
                break;
        }
        MonoSingleton<GameManager>.instance.curGameMode.SetGameSpeedBoost(bGameSpeedOn);
        UpdateGameSpeedLabel();
    }

    /// <summary>
    /// Capture follows the same timing rules as the speed button. Then, only in MatchHack, it hides
    /// the listed HUD objects and the mission text and shows the capture overlay.
    /// </summary>
    public void OnCaptureClick()
    {
        //일반 인게임 캡쳐사용불가능.
        if (GameManager.roundEnd && MonoSingleton<ReplayManager>.instance.isEndGame == false) {
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotNow");
            var toast = Toast.Create(message);
            toast.Show();
            return;
        }
        else if (GameManager.roundEnd == false && GameManager.rounding == false && GameManager.roundPaused == false) {
            string message = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("FeedbackToast_NotNow");
            var toast = Toast.Create(message);
            toast.Show();
            return;
        }

        if (MonoSingleton<GameManager>.instance.matchType != MatchType.MatchHack)
            return;

        ReplayManager.isCaptureMode = true;
        for (int i = 0; i < _hideObject.Length; i++)
        {
            if (_hideObject[i] == null)
                continue;

            _hideObject[i].SetActive(false);
        }

        TryShowUnexpectedMission(false);

        showCaptureUI = true;
    }

    /// <summary>
    /// Undoes capture mode and re-runs InitGameModeUI so the mode's layout returns. It does nothing
    /// outside a round unless paused, or outside MatchHack, so in those cases OnExit's call leaves
    /// capture mode as it is.
    /// </summary>
    public void OnCaptureClear()
    {
        if (!GameManager.rounding && !GameManager.roundPaused)
            return;

        if (MonoSingleton<GameManager>.instance.matchType != MatchType.MatchHack)
            return;

        ReplayManager.isCaptureMode = false;

        for (int i = 0; i < _hideObject.Length; i++)
        {
            if (_hideObject[i] == null)
                continue;

            _hideObject[i].SetActive(true);
        }

        showCaptureUI = false;
        InitGameModeUI();
    }

    /// <summary>
    /// Clears capture first. It then shows the exit panel once the replay has ended, or the normal
    /// HUD objects and mission while the replay is running.
    /// </summary>
    public void SwitchReplayUI(bool isReplayEnd)
    {
       //Replay UI 세팅
        OnCaptureClear();

        _exitReplayUIObject.SetActive( isReplayEnd );

        for (int i = 0; i < _hideObject.Length; i++)
        {
            if (_hideObject[i] == null)
                continue;

            _hideObject[i].SetActive(isReplayEnd == false);
        }
        TryShowUnexpectedMission(!isReplayEnd);
    }

    /// <summary>
    /// Needs a ReplayManager and a known game mode. The running replay is quit and the manager
    /// reinitialized before the new replay starts.
    /// </summary>
    public void OnReReplayClick()
    {
        if (MonoSingleton<ReplayManager>.available == false || _curGameMode == GameType.None)
            return;

        // 실행중인 리플레이를 종료하고 새로이 리플레이를 실행한다.
        MonoSingleton<GameManager>.instance.ReplayQuitGame();
       MonoSingleton<ReplayManager>.instance.Init();  
        MonoSingleton<ReplayManager>.instance.OnStartReplay(MatchType.MatchHack);
        SwitchReplayUI(false);
        MonoSingleton<GameManager>.instance.ResetCharacter();
        MonoSingleton<GameManager>.instance.curGameMode.StartCoroutine("OnReplayStart");
    }

    /// <summary>
    /// Only in MatchHack: pauses the match before the report check runs.
    /// </summary>
    public void OnReportClick()
    {
        if (MonoSingleton<GameManager>.instance.matchType != MatchType.MatchHack)
            return;

        MonoSingleton<GameManager>.instance.Pause();
        MonoSingleton<ReplayManager>.instance.CheckCrackUserReport(true);
    }

    public void OnExitReplay()
    {
        MonoSingleton<GameManager>.instance.OnBackButton();
    }

    #endregion

    /// <summary>
    /// Refreshes every physics step, only while the game service is up and a match is playing.
    /// UpdateHpBars must run before ProcDamage, because it starts the damage trail and stores the
    /// latest DP that the trail shrinks toward.
    /// </summary>
    void FixedUpdate()
    {
        if (GameService.ServiceAvailable && GameManager.playing)
        {
            UpdateRageGauge();
            UpdateHpBars();
            CheckLowHpWarning();
            UpdateSuperArmorGauge();
            
            if (GameManager.rounding)
            {
                UpdateRoundTimeText();
            }

            UpdateRecoveryFX();
            ProcDamage();
        }
    }

    /// <summary>
    /// A recovery glow stays on while its timer is positive, and the timer counts down only while
    /// the HP and DP bars differ by more than 0.005. For example, a 0.5 timer lasts at most 0.5 s
    /// and is zeroed at once if the bars meet first.
    /// </summary>
    void UpdateRecoveryFX()
    {
        if (_playerRecoveryFX > 0)
        {
            OnActivateRecovery(GameManager.player, true);
            float interpolatedDP = Mathf.Abs(_PlayerUI.sliderHP.value - _PlayerUI.sliderDP.value);
            if (interpolatedDP > 0.005f)
            {
                _playerRecoveryFX -= Time.deltaTime;
            }
            else
            {
                _playerRecoveryFX = 0f;
            }
        }
        else
        {
            OnActivateRecovery(GameManager.player, false);
        }

        if (_enemyRecoveryFX > 0)
        {
            OnActivateRecovery(GameManager.enemy, true);
            float interpolatedDP = Mathf.Abs(_EnemyUI.sliderHP.value - _EnemyUI.sliderDP.value);
            if (interpolatedDP > 0.005f)
            {
                _enemyRecoveryFX -= Time.deltaTime;
            }
            else
            {
                _enemyRecoveryFX = 0f;
            }
        }
        else
        {
            OnActivateRecovery(GameManager.enemy, false);
        }
    }

    /// <summary>
    /// Damage trail state per side: the DP seen on the previous step, the DP the trail starts from,
    /// and the trail time left.
    /// </summary>
    float _prevPlayerDp;
    float _startPlayerDmgVal;
    float _procPlayerDamageTime;

    float _prevEnemyDp;
    float _startEnemyDmgVal;
    float _procEnemyDamageTime;

    /// <summary>
    /// The damage slider eases from the DP before the hit toward the current DP as its timer falls.
    /// If DP drops from 0.8 to 0.6 with _DamageProcTime 0.5, after 0.25 s the ratio is 0.5 and the
    /// slider shows 0.7. With under 0.01 s left it snaps to the current DP and stops.
    /// </summary>
    private void ProcDamage()
    {
        if (_procPlayerDamageTime > 0)
        {
            _procPlayerDamageTime -= Time.deltaTime;
            BoxerUiSet boxerUiSet = GetUiSet(GameManager.player);
            boxerUiSet.sliderDamage.value = Mathf.Lerp(_prevPlayerDp, _startPlayerDmgVal, _procPlayerDamageTime / _DamageProcTime);
            if (_procPlayerDamageTime < 0.01f)
            {
                boxerUiSet.sliderDamage.value = _prevPlayerDp;
                _procPlayerDamageTime = 0f;
            }
        }

        if (_procEnemyDamageTime > 0)
        {
            _procEnemyDamageTime -= Time.deltaTime;
            BoxerUiSet boxerUiSet = GetUiSet(GameManager.enemy);
            boxerUiSet.sliderDamage.value = Mathf.Lerp(_prevEnemyDp, _startEnemyDmgVal, _procEnemyDamageTime / _DamageProcTime);
            if (_procEnemyDamageTime < 0.01f)
            {
                boxerUiSet.sliderDamage.value = _prevEnemyDp;
                _procEnemyDamageTime = 0f;
            }
        }
    }

    /// <summary>
    /// Index 0 of _ThumFX_Pos belongs to the player and index 1 to the enemy.
    /// </summary>
    public void OnActivateRecovery(Character c, bool isRecovery)
    {
        if (GameManager.IsPlayer(c))
        {
            _ThumFX_Pos[0].gameObject.SetActive(isRecovery);
        }
        else
        {
            _ThumFX_Pos[1].gameObject.SetActive(isRecovery);
        }
    }

    /// <summary>
    /// Midpoint of two vertices, raised by 10 units, with z flattened to 0. For example, (100, 20)
    /// and (100, 0) give (100, 20, 0).
    /// </summary>
    Vector3 GetPosMid(Vector3 vert1, Vector3 vert2)
    {
        return new Vector3((vert1.x + vert2.x) / 2f, (vert1.y + vert2.y) / 2f + 10f, 0f);
    }

    /// <summary>
    /// Vertex buffer shared by UpdateHpBars and UpdateSuperArmorGauge; each read overwrites it.
    /// </summary>
    BetterList<Vector3> verts;

    void UpdateHpBars()
    {
        BoxerUiSet uiSet = GetUiSet(GameManager.player);

        uiSet.sliderDP.value = GameManager.player.normalizeDP;
        uiSet.sliderHP.value = GameManager.player.normalizeHP;
        // While someone is down, the label shows HP as a rounded-up percentage, so 0.423 shows
        // 43%. Otherwise it shows the boxer's display DP value.
        uiSet.hpLabel.text = (MonoSingleton<GameManager>.instance.isSomeoneDown)? string.Format("{0}%", Mathf.CeilToInt(GameManager.player.normalizeHP * 100f)) : string.Format("{0}", GameManager.player.displayDP);

        // While visible, the recovery glow follows the midpoint of vertices 2 and 3 of the DP
        // bar's foreground.
        if (_ThumFX_Pos[0].gameObject.activeSelf)
        {
            verts = uiSet.sliderDP.foregroundWidget.GetRtpVerts();
            if (verts.size > 0)
            {
                _ThumFX_Pos[0].transform.localPosition = GetPosMid(verts[2], verts[3]);
            }
        }

        uiSet = GetUiSet(GameManager.enemy);

        uiSet.sliderDP.value = GameManager.enemy.normalizeDP;
        uiSet.sliderHP.value = GameManager.enemy.normalizeHP;
        uiSet.hpLabel.text = (MonoSingleton<GameManager>.instance.isSomeoneDown) ? string.Format("{0}%", Mathf.CeilToInt(GameManager.enemy.normalizeHP * 100f)) : string.Format("{0}", GameManager.enemy.displayDP);

        if (_ThumFX_Pos[1].gameObject.activeSelf)
        {
            verts = uiSet.sliderDP.foregroundWidget.GetRtpVerts();
            if (verts.size > 0)
            {
                _ThumFX_Pos[1].transform.localPosition = GetPosMid(verts[2], verts[3]);
            }
        }

        // A drop in DP since the last step restarts the trail from the old value. A rise leaves
        // any running trail alone.
        if (GameManager.practiceMode)
        {
            if (GameManager.player.normalizeDP < _prevPlayerDp)
            {
                _procPlayerDamageTime = _DamageProcTime;
                _startPlayerDmgVal = _prevPlayerDp;
            }
            if (GameManager.enemy.normalizeDP < _prevEnemyDp)
            {
                _procEnemyDamageTime = _DamageProcTime;
                _startEnemyDmgVal = _prevEnemyDp;
            }
        }
        else
        {
            if (GameManager.player.normalizeDP < _prevPlayerDp)
            {
                _procPlayerDamageTime = _DamageProcTime;
                _startPlayerDmgVal = _prevPlayerDp;
            }
            if (GameManager.enemy.normalizeDP < _prevEnemyDp)
            {
                _procEnemyDamageTime = _DamageProcTime;
                _startEnemyDmgVal = _prevEnemyDp;
            }
        }

        // Stored after the checks so the next step compares against this one.
        _prevPlayerDp = GameManager.player.normalizeDP;
        _prevEnemyDp = GameManager.enemy.normalizeDP;

    }

    
    /// <summary>
    /// Skill damage uses the skill prefab, plus a localized text when the skill table's description
    /// id exists in the string table. Otherwise the critical flag picks the prefab. The label is
    /// spawned into the damage effect pool and placed on the transform named DP_1P for the player
    /// or DP_2P for the enemy.
    /// </summary>
    public void ShowDamageLabel(bool isPlayer, int damage, bool critical, SkillAbilityType ability = SkillAbilityType.None)
    {
        string customDesc = null;
        string prefabName = null;

        if (ability != SkillAbilityType.None)
        {
            prefabName = DamageLabelPrefabName3;
            string descId = (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance).GetDamageDesc(ability);
            if ((BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance).IsExist(descId))
            {
                customDesc = (BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance).GetItem(descId);
            }
        }
        else
        {
            prefabName = critical ? DamageLabelPrefabName2 : DamageLabelPrefabName1;
        }

        GameObject obj = MonoSingleton<UIPanelManager>.instance.ShowEffect(prefabName, UIPanelManager.RoundPanelName, PoolExtension.PoolName.DamageEffect);
        if (obj == null)
            return;

        string targetDP = string.Format("DP_{0}P", isPlayer ? "1" : "2");
        Transform target = ThumbHelper.GetTransform(targetDP);
        if (target != null)
        {
            obj.transform.position = target.position;
        }

        UIDamageLabel label = obj.GetComponentInChildren<UIDamageLabel>(true);
        if (label != null)
        {
            label.Set(damage, customDesc);
        }
    }

    private void UpdateRageGauge()
    {
        UpdateRageGauge(GameManager.player);
        UpdateRageGauge(GameManager.enemy);
    }

    /// <summary>
    /// The gauge and its color-effect slider both take the same rage value.
    /// </summary>
    void UpdateRageGauge(Character boxer)
    {
        BoxerUiSet uiSet = GetUiSet(boxer);
        if (uiSet == null)
        {
            return;
        }

        float rageGauge = boxer.rageGauge;

        uiSet.sliderRage.value = rageGauge;
        uiSet.sliderRageEffect.value = rageGauge;
    }

    private Vector3 Adjustment_vectorX(Vector3 vec, float x)
    {
        vec.x += x; 
        return vec;
    }

    /// <summary>
    /// Only a boxer under super armor with a positive duration is updated, which also keeps the
    /// division defined. For example, 1.5 s left of 3 s fills the bar halfway. The shrinking effect
    /// is placed at the bar end, shifted 10 units left for the player and right for the enemy.
    /// </summary>
    private void UpdateSuperArmorGauge()
    {
        if (GameManager.player.isSuperArmor && GameManager.player.superArmorTime > 0)
        {
            BoxerUiSet uiSet = GetUiSet(GameManager.player);
            if (uiSet == null) return;

            float superArmorGauge = Mathf.Clamp01(GameManager.player.superArmorLeftTime / GameManager.player.superArmorTime);
            uiSet.sliderSP.value = superArmorGauge;

            verts = uiSet.sliderSP.foregroundWidget.GetRtpVerts();
            if (verts.size > 0)
            {
                uiSet.superArmorDecreaseFX.transform.localPosition = Adjustment_vectorX(GetPosMid(verts[2], verts[3]),-10f);
            }
        }
        
        if (GameManager.enemy.isSuperArmor && GameManager.enemy.superArmorTime > 0)
        {
            BoxerUiSet uiSet = GetUiSet(GameManager.enemy);
            if (uiSet == null) return;

            float superArmorGauge = Mathf.Clamp01(GameManager.enemy.superArmorLeftTime / GameManager.enemy.superArmorTime);
            uiSet.sliderSP.value = superArmorGauge;

            verts = uiSet.sliderSP.foregroundWidget.GetRtpVerts();
            if (verts.size > 0)
            {
                uiSet.superArmorDecreaseFX.transform.localPosition = Adjustment_vectorX(GetPosMid(verts[2], verts[3]), 10f);
            }
        }
    }

    /// <summary>
    /// Only replay mode updates the label. The speed text comes from ReplayManager, and the x1 and
    /// x2 markers light only at exactly 1.0 and 2.0.
    /// </summary>
    private void UpdateGameSpeedLabel()
    {
        if (_gameSpeedLabel == null || _gameSpeedTitle == null)
            return;

        if (MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode))
        {
            string GameSpeedText = "Scene_Replay_Button_ReplaySpeed_SpeedGuide";
            float showSpeed = MonoSingleton<ReplayManager>.instance.GetShowSpeed();
            _gameSpeedLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(GameSpeedText, showSpeed);

            _gameSpeedTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Replay_Button_ReplaySpeed");

            _speedx1.SetActive((showSpeed == 1.0f) ? true : false);
            _speedx2.SetActive((showSpeed == 2.0f) ? true : false);
            return;

        }
    }

    private void CheckLowHpWarning()
    {
        CheckHPWarning(GameManager.player, GameManager.player.lowHP);
        CheckHPWarning(GameManager.enemy, GameManager.enemy.lowHP);
    }

    /// <summary>
    /// Replays hide both the mission and the system message background. Without a mission status
    /// the background follows bShow. With one, the mission follows bShow unless the recovery button
    /// is up, and the background stays hidden.
    /// </summary>
    void TryShowUnexpectedMission(bool bShow)
    {
        if (MonoSingleton<GameManager>.instance.isReplayMatch)
        {
            unexpectedMissionGO.SetActive(false);
            _SystemMessageBack.SetActive(false);
            return;
        }

        if (MatchService.GetUnexpectedMissionStatus() == null)
        {
            unexpectedMissionGO.SetActive(false);
            _SystemMessageBack.SetActive(bShow);
        }
        else
        {          
            if (showRecoeryButton)
            {
                unexpectedMissionGO.SetActive(false);
            }
            else
            {
                unexpectedMissionGO.SetActive(bShow);
            }


            _SystemMessageBack.SetActive(false);
            
        }
    }

    void HideUnexpectedMission()
    {
        unexpectedMissionGO.SetActive(false);
    }

    /// <summary>
    /// Only in replay matches. The drink icon replaces the money icon when the replayed game was
    /// ClanExhibitionMode, and the pivot anchors the tooltip left for the player and right for the
    /// enemy before its animation plays.
    /// </summary>
    public void ShowToolTip(bool isPlayer)
    {
        if (_roundToolTip == null || !MonoSingleton<GameManager>.instance.isReplayMatch)
        {
            return;
        }
        var isDrink = MonoSingleton<ReplayManager>.instance.PreGameType == GameType.ClanExhibitionMode;
        _tooltipDrinkSprite.cachedGameObject.SetActive(isDrink);
        _tooltipMoneySprite.cachedGameObject.SetActive(!isDrink);


        UIWidget.Pivot pivot = isPlayer ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
        _roundToolTip.GetComponent<UIWidget>().pivot = pivot;
        _roundToolTip.SetActive(true);
        if (_roundToolTip.GetComponent<Animation>() != null)
        {
            _roundToolTip.GetComponent<Animation>().Play();
        }
    }

    public void HideToolTip()
    {
        if(_roundToolTip == null)
        {
            return;
        }
        _roundToolTip.SetActive(false);
    }

    /// <summary>
    /// Enables or disables only the speed button.
    /// </summary>
    public void ReplayButtonEnable(bool enable)
    {
        if(_gameSpeedButton != null)
        {
            _gameSpeedButton.isEnabled = enable;
        }
    }

    #region IEvents

    /// <summary>
    /// Guarantees at least 0.5 s of recovery glow for the target's side without shortening a longer
    /// one.
    /// </summary>
    public void OnBoxerRecovery(Character target)
    {
        if (GameManager.IsPlayer(target) && _playerRecoveryFX < 0.5f)
        {
            _playerRecoveryFX = 0.5f;
        }

        if (!GameManager.IsPlayer(target) && _enemyRecoveryFX < 0.5f)
        {
            _enemyRecoveryFX = 0.5f;
        }
    }

    public void OnBoxerDamage(Character target)
    {
    }

    public void OnRoundEnd()
    {
        isShowRoundButtons = false;
    }

    public void UpdateRoundText()
    {
        currentRoundNumber = MonoSingleton<GameManager>.instance.currentRoundCount + 1;
    }

    /// <summary>
    /// Break start shows the break panel, hides the round buttons, timer and auto mode, and
    /// switches off both recovery glows.
    /// </summary>
    public void OnBreakTimeStart()
    {
        // Show break time.
        ShowBreakTimeObject();
        isShowRoundButtons = false;

        // Hide round timer.
        showRoundTime = false;

        showAutoMode = false;

        OnActivateRecovery(GameManager.player, false);
        OnActivateRecovery(GameManager.enemy, false);

    }

    /// <summary>
    /// The timer is not shown again here; RefreshNewRound does that.
    /// </summary>
    public void OnBreakTimeEnd()
    {
        // Hide break time.
        HideBreakTimeObject();

        isShowRoundButtons = true;
    }

    /// <summary>
    /// Only the player's groggy state matters. The recovery touch UI appears only when the groggy
    /// state is recoverable.
    /// </summary>
    public void OnGroggy(Character target)
    {
        if (!GameManager.IsPlayer(target))
            return;

        bool isGroogyRecover = target.isGroggy && target.groggyRecoverable;
        SetRecoveryUI(isGroogyRecover, false);
    }

    public void OnGroggyEnd(Character target)
    {
        if (!GameManager.IsPlayer(target))
            return;

        SetRecoveryUI(false, false);
    }

    /// <summary>
    /// A clinch shows the same touch UI with its own guide message.
    /// </summary>
    public void OnClinch()
    {
        SetRecoveryUI(true, true);
    }

    public void OnClinchEnd()
    {
        SetRecoveryUI(false, true);
    }

    /// <summary>
    /// Writes the down-recovery progress percent into the guide label.
    /// </summary>
    void OnDownRecoveryPointChange(int percent)
    {
        if (_guideMessageLabel != null)
        {
            _guideMessageLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("InGameRound_FeedbackGuide_DownRecoverState", percent);
        }
    }

    /// <summary>
    /// When the player goes down, the recovery purchase options and the guide appear, with the
    /// guide starting at 0 percent.
    /// </summary>
    void OnPlayerDownRecoveryStart()
    {
        SetDownUI(true);
        showGuideMessage = true;
        OnDownRecoveryPointChange(0);
    }

    /// <summary>
    /// Down recovery finished: the purchase options and the guide are hidden again.
    /// </summary>
    void OnPlayerDownRecoveryFinish()
    {
        SetDownUI(false);
        showGuideMessage = false; 
    }

    #endregion

    /// <summary>
    /// Serialized widget references for one boxer's gauges, profile, stamina and effects; only
    /// SetTarget and the two cache flags carry any behavior.
    /// </summary>
    [System.Serializable]
    public class BoxerUiSet
    {
        [SerializeField]
        private GameObject _Info;

        [SerializeField]
        private UITexture _ProfileImg;

        [SerializeField]
        private UISprite _Flag;

        [SerializeField]
        private GameObject _SuperArmorEffectPos;

        [SerializeField]
        private UISlider _SliderRage;

        [SerializeField]
        private UISlider _SliderRage_Effect;

        [SerializeField]
        private GameObject _SliderRage_In_Effect;

        [SerializeField]
        private GameObject _WarningGlowEffect;
        
        [SerializeField]
        private UISlider _SliderHP;

        [SerializeField]
        private UISlider _SliderDP;

        [SerializeField]
        private UISlider _SliderSP;

        [SerializeField]
        private UISlider _SliderDamage;

        [SerializeField]
        private UILabel _LabelHP;
        
        [SerializeField]
        private GameObject _SuperArmor;

        [SerializeField]
        private UISprite _SuperArmorEffect;

        [SerializeField]
        private GameObject _SuperArmorDecreaseFX;

        #region Stamina
        [SerializeField]
        private Champion.UI.InGame.UIStamina stamina;

        [SerializeField]
        private GameObject _staminaLow;

        [SerializeField]
        private GameObject _staminaNormal;

        [SerializeField]
        private GameObject _staminaStatus;

        // BuffItem
        [SerializeField]
        private Transform _buffItemGrid;
        #endregion

        [SerializeField]
        private UILabel _HpLabel;

        public GameObject info { get { return _Info; } }
        public UITexture profileImg { get { return _ProfileImg; } }
        public UISprite flag { get { return _Flag; } }
        public UISlider sliderRage { get { return _SliderRage; } }
        public UISlider sliderRageEffect { get { return _SliderRage_Effect; } }
        public UISlider sliderHP { get { return _SliderHP; } }
        public UILabel hpLabel { get { return _HpLabel; } }
        public UISlider sliderDamage { get { return _SliderDamage; } }
        public UISlider sliderDP { get { return _SliderDP; } }
        public UISlider sliderSP { get { return _SliderSP; } }
        public UILabel labelHP { get { return _LabelHP; } }
        public UnityEngine.GameObject warnGlowEffect { get { return _WarningGlowEffect; } }
        /// <summary>
        /// Uses the rage effect slider's own object, or null if that slider is unset.
        /// </summary>
        public UnityEngine.GameObject rageGaugeColorEffect { get { return _SliderRage_Effect != null ? _SliderRage_Effect.gameObject : null; } }
        public UnityEngine.GameObject rageGageInEffect { get { return _SliderRage_In_Effect; } }
        public UnityEngine.GameObject superArmor { get { return _SuperArmor; } }
        public UISprite superArmorEffect { get { return _SuperArmorEffect; } }
        public UnityEngine.GameObject superArmorDecreaseFX { get { return _SuperArmorDecreaseFX; } }
        public UnityEngine.GameObject superArmorEffectPos { get { return _SuperArmorEffectPos; } }

        /// <summary>
        /// Tri-state caches: null means not yet applied, so the first update always goes through.
        /// </summary>
        public bool? WarnFlag { get; set; }
        public bool? SuperArmorFlag { get; set; }

        /// <summary>
        /// Binds the stamina widget to the boxer when one is assigned; otherwise it does nothing.
        /// </summary>
        public void SetTarget(Character target)
        {
            if (stamina != null)
            {
                stamina.SetTarget(target);
            }
        }
    }
}
