/*
 * Boots the game's subsystems, loads the player's game data from the server, and runs the loading
 * flow that ends in either the menu or the intro tutorial. During a fight it is the hub: it holds
 * the two boxers in static fields, advances round time each frame, and turns attacks, clinches and
 * megapunches into damage, downs, count-downs and a final result. Pausing is shared through the
 * static playing and paused flags and the game manager time scale kept in TimeEx. Most combat
 * events are also sent to the replay manager when it is available. Background handling covers
 * local notifications, the idle (abuse) popup, game status checks and periodic memory-cheat
 * checks.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using Champion;
using Champion.Game;
using Champion.Util;
using Champion.SceneManagement;
using Champion.UI;

using Marlboro;
using Marlboro.Coach;
using Marlboro.Constants;
using Marlboro.MatchRound;
using Marlboro.Notification;
using Marlboro.Replay;
using Marlboro.Rewards;
using Evdebex.Skill;
using MaldivesUnity;
using MaldivesUnity.Util;
using NorveVan;
using NorveVan.Model;
using UnityStandardAssets.ImageEffects;

using JsonObject = System.Collections.Generic.Dictionary<string, object>;

using DG.Tweening;

using Champion.Advertisement;

using Assets.Scripts.Maldives_PH2;

public class GameManager : MonoSingleton<GameManager>, IBackable
{
    #region enum

    /// <summary>
    /// Tracks the notice step of the menu loading flow. It is Invalid until ShowNotice runs,
    /// Showing while notices may be open, and Done once OnNoticeShowAll fires. WaitForLoadingMenu
    /// and CheckAbuse both wait for Done.
    /// </summary>
    enum NoticeState
    {
        Invalid,
        Showing,
        Done,
    }

    #endregion

    #region Variable

    /// <summary>
    /// The boxers are static so that static helpers such as IsPlayer, GetOpponent, GetBoxer and
    /// boxers work without an instance. InitCharacter fills them from the objects tagged Player and
    /// Enemy.
    /// </summary>
    protected static Character _player;
    protected static Character _enemy;
    protected static GameType _gameType = GameType.Invalid;

    /// <summary>
    /// Set by PlayerReady, InfiniteModeStart and PracticeModeStart. Cleared by QuitGame,
    /// PracticeModeEnd, PrepareGameResult and SystemReset. Update advances round time while this
    /// flag or rounding is true.
    /// </summary>
    protected static bool _playing = false;
    /// <summary>
    /// Set by Pause and cleared by ForceResume, SystemReset and EndTutorialSystemReset. While set,
    /// UpdateRounding feeds zero time and CountDown holds between counts.
    /// </summary>
    protected static bool _paused = false;

    /// <summary>
    /// Restriction on player commands, exposed through keyRestrictions; ResetInput puts it back to
    /// CommandID.Invalid.
    /// </summary>
    protected static CommandID _keyRestrictions = CommandID.Invalid;

    // _AutoMode == null : usePlayerPrefs , _AutoMode == true : force true
    private static bool? _AutoMode = null;

    /// <summary>
    /// Indexed by the integer value of SideType in GetSideName: position 0 gives an empty string,
    /// and positions 1 and 2 give the L and R suffixes that ParseDirectionFromTypeName and
    /// RemoveDirectionFromTypeName work with.
    /// </summary>
    private static string[] SideNames = new string[] { string.Empty, "L", "R" };

    /// <summary>
    /// Back handlers filled in Start in the order UI manager, game mode manager, this object.
    /// OnBackButton asks each in that order and stops at the first one that reports the press as
    /// handled.
    /// </summary>
    private List<IBackable> backs = new List<IBackable>();

    /// <summary>
    /// PlayMaker float variables; the production break time properties read and write their Value,
    /// so these must be assigned before those properties are used.
    /// </summary>
    protected HutongGames.PlayMaker.FsmFloat _playerProductionBreakTime;
    protected HutongGames.PlayMaker.FsmFloat _enemyProductionBreakTime;

    /// <summary>
    /// The round, break time and condition systems are created together in InitSystemComponent and
    /// also placed in gameComponents, which sets the order in which they are initialised, updated
    /// and reset.
    /// </summary>
    private RoundSystem _roundSystem = null;
    private BreakTimeSystem _breakTimeSystem = null;
    private ConditionSystem _conditionSystem = null;
    
    /// <summary>
    /// Every system component, in creation order. UpdateRounding, ResetForMatch and Quit loop over
    /// this list.
    /// </summary>
    private List<GameComponent> gameComponents = new List<GameComponent>();

    /// <summary>
    /// Blur on the main camera, found or added by InitBlurEffect and kept disabled until
    /// ActivateBlurEffect turns it on. Reset turns it off again.
    /// </summary>
    protected UnityStandardAssets.ImageEffects.Blur _blurEffect;
    
    protected float prevTimeScale;

    /// <summary>
    /// Hit-stop time; isHitStop reports true only when it has a value above zero. ResetForMatch
    /// sets it back to null.
    /// </summary>
    protected float? _HitStopTime = null;
    protected float? _BackupTimeScale = null;
    
    /// <summary>
    /// Positions and rotations saved by BackupPositions before cutscenes and megapunch sequences.
    /// RestorePosition removes each entry it applies, so a second restore without a new backup
    /// changes nothing.
    /// </summary>
    protected Dictionary<Character, Vector3> restorePositions = new Dictionary<Character, Vector3>();
    protected Dictionary<Character, Quaternion> restoreRotationss = new Dictionary<Character, Quaternion>();
    
    /// <summary>
    /// Opponent chosen from a ranking search; ResetOpponentData clears it together with
    /// selectedMatchLogItem.
    /// </summary>
    protected PcCharacterData _searchedData = null;
    protected MatchLogItem _selectedMatchLogItem = null;

    /// <summary>
    /// Intent from the last successful game data load. WaitForLoading clears it once the startup
    /// load has finished.
    /// </summary>
    protected Intent _cachedInitGameData = null;

    /// <summary>
    /// Every result resolved by ProcAttackResult is appended here; ResetForMatch empties it.
    /// </summary>
    protected List<AttackResult> attackHistory = new List<AttackResult>();

    public string curSceneName = string.Empty;

    NoticeState noticeDone = NoticeState.Invalid;

    ContentsUnlock contentsUnlock = new ContentsUnlock();

    GameResultAttribute _recentlyPlayerResult = null;

    /// <summary>
    /// Counter that ResetForMatch sets back to zero for each match.
    /// </summary>
    protected int _recoveryTouchCount = 0;

    /// <summary>
    /// Refreshed every frame in Update from Constants.UTCNow.
    /// </summary>
    private DateTime latestRuntime;

    /// <summary>
    /// False from Awake until WaitForLoading finishes. CheckAbuse shows no idle popup before then.
    /// </summary>
    private bool isLoadingDone;

    /// <summary>
    /// Set by OnTouchStart. Both loading flows wait for it after the ready broadcast before moving
    /// to the next scene.
    /// </summary>
    private bool touchStart;

    /// <summary>
    /// Guard so that only one game status request is in flight; both response handlers clear it.
    /// </summary>
    private bool requestGameStatus;

    /// <summary>
    /// Real time of the last player input. The idle warning and the restart time are both measured
    /// from it, and ResetAbuse moves it to now.
    /// </summary>
    private double lastInputTime = TimeEx.realtimeSinceStartup;

    /// <summary>
    /// Interval in seconds between the checks in OnDetectMemoryCheat.
    /// </summary>
    private readonly float DETECT_MEMORY_CHEAT_TIME = 60.0f;
    #endregion

    #region Event

    /// <summary>
    /// The three scene events forward subscriptions to sceneManager. A handler added or removed
    /// while sceneManager is still null, before Awake has run, is dropped without error.
    /// </summary>
    public event Champion.SceneManagement.SceneChangeEvent onSceneChangeBegin
    {
        add
        {
            if (sceneManager != null)
                sceneManager.onChangeBegin += value;
        }

        remove
        {
            if (sceneManager != null)
                sceneManager.onChangeBegin -= value;
        }
    }

    public event Champion.SceneManagement.SceneChangeEvent onSceneChanged
    {
        add
        {
            if (sceneManager != null)
                sceneManager.onChanged += value;
        }

        remove
        {
            if (sceneManager != null)
                sceneManager.onChanged -= value;
        }
    }

    public event Champion.SceneManagement.SceneChangeEvent onSceneChangeEnd
    {
        add
        {
            if (sceneManager != null)
                sceneManager.onChangeEnd += value;
        }

        remove
        {
            if (sceneManager != null)
                sceneManager.onChangeEnd -= value;
        }
    }

    #endregion

    #region Property

    /// <summary>
    /// Set in Awake from an existing GameSceneManager component, or from one added to this object
    /// when none is present. Goto, Back and the scene events all go through it.
    /// </summary>
    public Champion.SceneManagement.GameSceneManager sceneManager { get; private set; }

    /// <summary>
    /// Returns false when there is no scene manager, the argument is empty, or the current scene
    /// has no name. The compare ignores case, so "menu" matches a current scene named "Menu".
    /// </summary>
    public bool CheckSceneName(string sceneName)
    {
        if (sceneManager == null || string.IsNullOrEmpty(sceneName))
            return false;

        string currentSceneName = sceneManager.SceneName;
        if (string.IsNullOrEmpty(currentSceneName))
            return false;

        return currentSceneName.Equals(sceneName, StringComparison.OrdinalIgnoreCase);
    }

    public void Goto(string sceneName)
    {
        Goto(sceneName, (Intent)null);
    }

    /// <summary>
    /// Every Goto overload ends here; the intent is handed to the scene manager for the next scene
    /// to read through GetContext.
    /// </summary>
    public void Goto(string sceneName, Intent it)
    {
        sceneManager.Goto(sceneName, it);
    }

    public void Goto(Champion.SceneManagement.GameSceneType type)
    {
        Goto(type, (Intent)null);
    }

    /// <summary>
    /// Turns the enum value into its name with EnumUtil, so the scene must be named exactly as the
    /// GameSceneType member.
    /// </summary>
    public void Goto(Champion.SceneManagement.GameSceneType type, Intent it)
    {
        string sceneName = EnumUtil<Champion.SceneManagement.GameSceneType>.Instance.GetEnumString(type);
        Goto(sceneName, it);
    }

    public Intent GetContext()
    {
        return sceneManager.GetContext();
    }

    /// <summary>
    /// Marks the context with IS_BACK set to true so the scene being returned to can tell a back
    /// navigation from a normal Goto.
    /// </summary>
    public bool Back()
    {
        Intent context = new Intent();
        context["IS_BACK"] = true;
        return Back(context);
    }

    /// <summary>
    /// In a fight mode, back is refused while the mode is still loading or while the round system
    /// is still in the Invalid state, before a round has been set up. Returning false tells
    /// OnBackButton the press was not handled here.
    /// </summary>
    public bool Back(Intent context)
    {
        if (curGameMode is FightMode)
        {
            FightMode fightMode = curGameMode as FightMode;
            if (fightMode.isLoading)
                return false;

            if (roundSystem.CheckState(RoundState.Invalid))
                return false;
        }

        return sceneManager.Back(context);
    }

    /// <summary>
    /// Skips the fight mode checks in Back and goes straight to the scene manager; a null context
    /// is passed on as is.
    /// </summary>
    public bool ForceBack(Intent context = null)
    {
        return sceneManager.Back(context);
    }

    public bool Back(string sceneName, Intent context = null)
    {
        return sceneManager.Back(sceneName, context);
    }

    /// <summary>
    /// Lazily reads the stored UseAutoMode setting, defaulting to 1 (on), and caches it.
    /// SetAutoMode writes the cache only, so the stored setting changes only through the private
    /// setter.
    /// </summary>
    public static bool useAutoMode
    {
        get
        {
            if (_AutoMode.HasValue == false)
            {
                _AutoMode = CommonUtil.GetInt("UseAutoMode", 1) != 0;
            }

            return _AutoMode.Value;
        }
        private set
        {
            _AutoMode = value;
            CommonUtil.SetInt("UseAutoMode", value ? 1 : 0);
        }
    }

    /// <summary>
    /// True only when the AI manager exists and its agent currently drives the player; with no AI
    /// manager it is always false.
    /// </summary>
    public static bool autoMode
    {
        get
        {
            if (MonoSingleton<AiManager>.available)
                return MonoSingleton<AiManager>.instance.GetAgentEnable(player);

            return false;
        }
    }

    /// <summary>
    /// True only while SystemReset runs, from its first step until the Authenticate scene load has
    /// been requested.
    /// </summary>
    public static bool systemReset
    {
        get;
        private set;
    }

    /// <summary>
    /// Taken from DISABLE_GEAR_MODIFY in the loaded game data, and false when that key is absent.
    /// </summary>
    public bool GearModifyDisabled
    {
        get;
        private set;
    }

    /// <summary>
    /// Called when the fight ad closes. The game resumes without the count-in delay. A rewarded
    /// view lets the result be processed; otherwise the fight ad group is reset and the match is
    /// given up through ForceForgiveGame.
    /// </summary>
    private void OnAdShow(bool rewarded)
    {
        Resume(false);
        
        if (rewarded)
            ProcGameResult();
        else
        {
            MonoSingleton<AdManager>.instance.Reset(Marlboro.Advertisement.Group.Fight);
            ForceForgiveGame();
        }
        
        return;
    }
    /// <summary>
    /// Shows an ad only when the fight ad group is active and an ad is loaded. A true return means
    /// result processing now waits for OnAdShow; GameResult relies on this.
    /// </summary>
    private bool ShowAd()
    {
        if (MonoSingleton<AdManager>.instance.IsActive(Marlboro.Advertisement.Group.Fight) &&
            MonoSingleton<AdManager>.instance.Loaded)
        {
            MonoSingleton<AdManager>.instance.Show(OnAdShow);

            return true;
        }

        return false;
    }


    /// <summary>
    /// Needs an InstantRecovery entry in the ad table and a ready ad unit for it. The offer is then
    /// made only when the player's normalized HP is below the enemy's: 0.3 against 0.6 gives true,
    /// and equal values give false.
    /// </summary>
    public bool CanInstantRecoveryWithAd()
    {
        if(Marlboro.Xml.BaseTable<int, Marlboro.Advertisement.AdUnitData, Marlboro.Advertisement.AdContainer, Marlboro.Advertisement.AdTable>.Instance.Get("InstantRecovery") == null)
        {
            return false;
        }            

        if (!MonoSingleton<AdManager>.instance.IsReady(Marlboro.Xml.BaseTable<int, Marlboro.Advertisement.AdUnitData, Marlboro.Advertisement.AdContainer, Marlboro.Advertisement.AdTable>.Instance.Get("InstantRecovery").ID))
        {
            return false;
        }

        return (player.normalizeHP < enemy.normalizeHP);
    }

    /// 랭킹 검색 시에 저장하는 변수이다.
    public PcCharacterData searchedData
    {
        get { return _searchedData; }
        set { _searchedData = value; }
    }

    public Intent cachedInitGameData
    {
        get { return _cachedInitGameData; }
        set { _cachedInitGameData = value; }
    }

    public int recoveryTouchCount
    {
        get { return _recoveryTouchCount; }
        set { _recoveryTouchCount = value; }
    }

    public MatchLogItem selectedMatchLogItem
    {
        get { return _selectedMatchLogItem; }
        set { _selectedMatchLogItem = value; }
    }

    /// <summary>
    /// Builds a new two-element array on each access, always with the player first and the enemy
    /// second.
    /// </summary>
    public static Character[] boxers
    {
        get
        {
            return new Character[] { player, enemy };
        }
    }

    public MatchType matchType { get; private set; }

    public void SetMatchType(MatchType type)
    {
        matchType = type;
    }

    /// <summary>
    /// Every match type other than Offline counts as online, Replay and Photo included.
    /// </summary>
    public bool isOnlineMatch
    {
        get
        {
            return (matchType != MatchType.Offline);
        }
    }

    public bool isReplayMatch
    {
        get
        {
            return (matchType == MatchType.Replay);
        }
    }


    public bool isPhotoMatch
    {
        get 
        {
            return (matchType == MatchType.Photo);
        }
    }

    public bool IsBossMatch {get; set; }
    /// <summary>
    /// Null when the game mode manager instance is missing or has no current mode.
    /// </summary>
    public GameMode curGameMode
    {
        get
        {
            if (MonoSingleton<GameModeManager>.instance == null)
                return null;

            return MonoSingleton<GameModeManager>.instance.curGameMode;
        }
    }


    public static Character player
    {
        get { return _player; }
        set { _player = value; }
    }

    public static Character enemy
    {
        get { return _enemy; }
        set { _enemy = value; }
    }

    /// <summary>
    /// The player is checked first, so when both boxers are down the player is returned. Null means
    /// nobody is down.
    /// </summary>
    public Character downPlayer
    {
        get
        {
            if (_player.isDown == true) return _player;
            if (_enemy.isDown == true) return _enemy;
            return null;
        }
    }

    /// <summary>
    /// Depends on isPlayerWin, which ProcGameResult sets. After ResetForMatch it is false, so this
    /// returns the enemy until a result is computed.
    /// </summary>
    public Character winner
    {
        get { return isPlayerWin ? player : enemy; }
    }
    
    public Character megapunchHitter { get; protected set; }
    public bool isSomeoneDown
    {
        get { return (player.isDown || enemy.isDown); }
    }

    public GameResultAttribute RecentlyPlayerGameResult
    {
        get { return _recentlyPlayerResult; }
        set { _recentlyPlayerResult = value; }
    }

    public static bool playing
    {
        get { return _playing; }
        private set { _playing = value; }
    }

    public static bool paused
    {
        get { return _paused; }
        protected set { _paused = value; }
    }

    public bool isHitStop
    {
        get
        {
            if (_HitStopTime == null) return false;
            return _HitStopTime.Value > 0f;
        }
    }

    public int currentRoundCount
    {
        get;
        set;
    }

	public Marlboro.Security.ev_bool isPlayerWin
	{
		get;
		set;
	}

    public Marlboro.Security.ev_short removeClanBonusCount
    {
        get;
        set;
    }

    public bool IsFightMode
    {
        get { return curGameMode != null && curGameMode is FightMode; }
    }
    /// <summary>
    /// A knockout is reported only while a match is playing and a boxer is down.
    /// </summary>
    public bool isKO
    {
        get { return ((playing == true) && (downPlayer != null)); }
    }
    /// <summary>
    /// The winner has lost no HP; for example maxHP 100 and curHP 100 gives true, while curHP 99
    /// gives false.
    /// </summary>
    public bool isPerfect
    {
        get { return (winner != null) && (winner.maxHP == winner.curHP); }
    }
	public Marlboro.Security.ev_bool isCleanKO
	{
		get;
		protected set;
	}

    public Character firstAttacker
    {
        get;
        protected set;
    }
    public Character firstHitter
    {
        get;
        protected set;
    }
    public bool isRentalGlove
    {
        get;
        set;
    }

    public float megapunchDamageDP
    {
        get;
        protected set;
    }
    public float megapunchDamageHP
    {
        get;
        protected set;
    }
    /// <summary>
    /// True from the first megapunch hit (ProcMegaPunchHit) until OnMegaPunchEnd clears
    /// megapunchHitter. OnPlayerCommand drops player commands during that time.
    /// </summary>
    public bool isMegaPunchHit
    {
        get { return (megapunchHitter != null); }
    }

    /// <summary>
    /// Current number in the down count. ResetForMatch, CountDownStart and CountDownStop all set it
    /// back to 1.
    /// </summary>
    public float downCount
    {
        get;
        protected set;
    }

    public float playerProductionBreakTime
    {
        get { return _playerProductionBreakTime.Value; }
        set { _playerProductionBreakTime.Value = value; }
    }

    public float enemyProductionBreakTime
    {
        get { return _enemyProductionBreakTime.Value; }
        set { _enemyProductionBreakTime.Value = value; }
    }

    /// <summary>
    /// Zero when no manager is available or the player has no down recovery system.
    /// </summary>
    public int playerCurrentImmediatelyCount
    {
        get
        {
            if (MonoSingleton<GameManager>.available && player.downRecoverySystem != null)
                return player.downRecoverySystem.currentImmediatelyCount;

            return 0;
        }
    }
	
    public Blur blurEffect
    {
        get { return _blurEffect; }
        protected set { _blurEffect = value; }
    }

    /// <summary>
    /// The static round flags read the current game mode and return false when either the manager
    /// or the mode is missing.
    /// </summary>
    public static bool rounding
    {
        get
        {
            if (MonoSingleton<GameManager>.instance == null || MonoSingleton<GameManager>.instance.curGameMode == null)
                return false;

            return MonoSingleton<GameManager>.instance.curGameMode.rounding;
        }
    }

    public static bool roundPaused
    {
        get
        {
            if (MonoSingleton<GameManager>.instance == null || MonoSingleton<GameManager>.instance.curGameMode == null)
                return false;

            return MonoSingleton<GameManager>.instance.curGameMode.roundPaused;
        }
    }

    public static bool roundEnd
    {
        get
        {
            if (MonoSingleton<GameManager>.instance == null || MonoSingleton<GameManager>.instance.curGameMode == null)
                return false;

            return MonoSingleton<GameManager>.instance.curGameMode.roundEnd;
        }
    }

    public static bool practiceMode
    {
        get
        {
            if (MonoSingleton<GameManager>.instance == null || MonoSingleton<GameManager>.instance.curGameMode == null)
                return false;

            return MonoSingleton<GameManager>.instance.curGameMode.practicing;
        }
    }

    public static CommandID keyRestrictions
    {
        get { return _keyRestrictions; }
        set { _keyRestrictions = value; }
    }

    public RoundSystem roundSystem
    {
        get { return _roundSystem; }
    }

    public BreakTimeSystem breakTimeSystem
    {
        get { return _breakTimeSystem; }
    }

    public ConditionSystem conditionSystem
    {
        get { return _conditionSystem; }
    }

    public GameCamera gameCamera
    {
        get { return MonoSingleton<GameCamera>.instance; }
    }

    public string curStateName
    {
        get
        {
            return string.Empty;
        }
    }
    #endregion

    #region general
    /// <summary>
    /// An index outside the table gives null rather than throwing.
    /// </summary>
    public static string GetSideName(SideType side)
    {
        int index = (int)side;
        if (index >= 0 && index < SideNames.Length)
        {
            return SideNames[index];
        }
        
        return null;
    }

    /// <summary>
    /// The suffix check is case-sensitive: "Jab_L" gives Left, "Jab_R" gives Right, while "jab_l"
    /// and "Jab" give Invalid.
    /// </summary>
    public static SideType ParseDirectionFromTypeName(string typeName)
    {
        if (typeName.EndsWith("_L"))
            return SideType.Left;

        if (typeName.EndsWith("_R"))
            return SideType.Right;

        return SideType.Invalid;
    }

    /// <summary>
    /// Drops only a trailing "_L" or "_R", so "Hook_R" becomes "Hook" while any other name comes
    /// back unchanged.
    /// </summary>
    public static string RemoveDirectionFromTypeName(string typeName)
    {
        if (typeName.EndsWith("_L") || typeName.EndsWith("_R"))
        {
            return typeName.Remove(typeName.Length - 2, 2);
        }
        return typeName;
    }

    /// <summary>
    /// The side suffix is removed before parsing, so "Uppercut_L" parses as Uppercut when that
    /// member is defined. Names that are not defined give AttackType.Invalid instead of an
    /// exception.
    /// </summary>
    public static AttackType ParseAttackType(string typeName)
    {
        typeName = RemoveDirectionFromTypeName(typeName);
        
        if (EnumUtil<AttackType>.Instance.IsDefined(typeName))
            return EnumUtil<AttackType>.Instance.Parse(typeName);

        return AttackType.Invalid;
    }

    /// <summary>
    /// Unknown state names give BoxerState.Invalid.
    /// </summary>
    public static BoxerState ParseCharState(string stateName)
    {
        BoxerState state = BoxerState.Invalid;
        
        if (EnumUtil<BoxerState>.Instance.IsDefined(stateName))
            state = EnumUtil<BoxerState>.Instance.Parse(stateName);

        return state;
    }

    /// <summary>
    /// Any boxer that is not the player counts as NPC.
    /// </summary>
    public static BoxerTargetType GetTargetType(Character boxer)
    {
        return IsPlayer(boxer) ? BoxerTargetType.PC : BoxerTargetType.NPC;
    }

    /// <summary>
    /// True only during the body of ForceEndGameV2; it is false again before that method's delayed
    /// result runs.
    /// </summary>
    public bool Surrending
    {
        get;
        private set;
    }

    #endregion

    #region Initialize / Reset

    /// <summary>
    /// The order of calls matters: Constants is initialised before InitCharacter, whose
    /// ResetPosition reads the boxer distance from it, and the round, break time and condition
    /// systems are created after the boxers exist. The loading coroutines start before the server
    /// load is requested, and WaitForLoading then waits for pending controller tasks.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // The frame rate is capped at 30, and the screen stays awake only when the constants ask
        // for it.
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = MonoSingleton<Constants>.instance._ScreenNeverSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;

        // The first screen size is recorded only when no default size has been stored yet.
        if (Options.defaultWidth == 0 || Options.defaultHeight == 0)
        {
            Options.defaultWidth = Screen.width;
            Options.defaultHeight = Screen.height;
        }

        PreloadEnum();

        MonoSingleton<Constants>.instance.Init();
        MonoSingleton<UIPopupManager>.instance.Init();
        MonoSingleton<Npc>.instance.Init();
        MonoSingleton<InputManager>.instance.Init();
        InitBlurEffect();
        InitCharacter();
        MonoSingleton<GameModeManager>.instance.Init();
        MonoSingleton<UIPanelManager>.instance.Init();
        MonoSingleton<FlashEffectManager>.instance.Init();
        MonoSingleton<AiManager>.instance.Init();
        InitSystemComponent();

        MonoSingleton<GameCamera>.instance.Init();
        MonoSingleton<SequenceManager>.instance.Init();
        MonoSingleton<ReplayManager>.instance.Init();
        MonoSingleton<EventLeagueManager>.instance.Init();

        // Memory-cheat reports and requests to download game data again are routed to the cheat
        // service.
        Marlboro.Security.SecurityManager.Instance.NotifySecurityDelegate = Assets.Scripts.Maldives_PH2.CheatService.SendMemoryCheat;
        Marlboro.Security.SecurityManager.Instance.NotifyUpdateDownloadGameData = Assets.Scripts.Maldives_PH2.CheatService.RequestDownloadGameData;
        
        StartCoroutine(OnDetectMemoryCheat());

        StartCoroutine(WaitForLoading());

        // On a failed load, a server request failed popup is shown, and confirming it restarts the
        // app controller.
        LoadGameData((result) =>
        {
            if (result.isSuccess == false)
            {
                UIPopupShortcut.CreateServerRequestFailed(result, () =>
                {
                    MaldivesUnityController.Instance.Restart();
                });
            }           
        });
    }

    /// <summary>
    /// InitGameData runs only on success, but the callback is called in both cases with the load
    /// result.
    /// </summary>
    public void LoadGameData(Action<MaldivesResult> afterLoadCallback)
    {
        GameService.LoadGameData((result, it) =>
        {
            if (result.isSuccess)
            {
                InitGameData(it);
            }

            if (afterLoadCallback != null)
            {
                afterLoadCallback(result);
            }
        });
    }

    private void InitGameData(Intent it)
    {
        // Kept so other code can read the loaded data until WaitForLoading clears it. Each
        // subsystem below reads its own part of the same intent.
        cachedInitGameData = it;

        // 이걸 가장 먼저해야 재화 갱신을 제대로 한다.
        MaldivesBase<CommonResource>.Instance.Init(it);

        MaldivesBase<MaldivesLevelTable>.Instance.Init(it);
        MaldivesBase<MaldivesInventory>.Instance.Init(it);
        MonoSingleton<PCDataManager>.instance.Init(it);

        MaldivesBase<MaldivesSocial>.Instance.Init(it);
        MaldivesBase<MaldivesFriend>.Instance.Init(it);

        MaldivesBase<MaldivesSocialFriend>.Instance.Init(it);

        MaldivesBase<MaldivesGameShop>.Instance.Init(it);

        MaldivesBase<MaldivesMailPost>.Instance.Init(it);
        MaldivesBase<MaldivesStamp>.Instance.Init(it);

        MaldivesBase<MaldivesEvent>.Instance.Init(it);

        MaldivesBase<MaldivesPurchase>.Instance.Init(it);

        MonoSingleton<PlayLogManager>.instance.Init(it);

        MonoSingleton<DivisionLeagueManager>.instance.Init(it);

        MonoSingleton<GameItemManager>.instance.Init(it);

        MonoSingleton<AchievementManager>.instance.Init(it);
        MonoSingleton<SkillManager>.instance.Init(it);

        MonoSingleton<TrainingManager>.instance.Init(it);
        MonoSingleton<RevengeMatchManager>.instance.Init(it);
        MonoSingleton<OutGameTutorialManager>.instance.Init(it);
        
        MonoSingleton<ClanManager>.instance.Init(it);
        MonoSingleton<VipManager>.instance.Init(it);
        contentsUnlock.Init();
        
        MonoSingleton<AiManager>.instance.Init(it);
        
        ShopService.Init(it);
        UnexpectedPopupService.Init(it);
        TimeBoxService.Init(it);
        
        MonoSingleton<PromoterMatchManager>.instance.Init(it);
        MonoSingleton<GroupMatchManager>.instance.Init(it);
        MonoSingleton<MessageManager>.instance.Init(it);
        MonoSingleton<AdManager>.instance.Init(it);

        RegisterMergedNotificationStyle();
        MonoSingleton<StaffManager>.instance.Init(it);

        // The value stored under this key is cast to bool directly, so it must hold a bool when
        // present.
        if (it.Contains("DISABLE_GEAR_MODIFY"))
        {
            GearModifyDisabled = (bool)it["DISABLE_GEAR_MODIFY"];
        }
        else
        {
            GearModifyDisabled = false;
        }
    }

    void OnNoticeShowAll()
    {
        // Callback from the notice step; it lets WaitForLoadingMenu go on past its notice wait.
        noticeDone = NoticeState.Done;
    }

    void ShowNotice()
    {
        // Moving to Showing first keeps WaitForLoadingMenu and CheckAbuse waiting until the
        // callback reports Done.
        noticeDone = NoticeState.Showing;

        // 리뷰 빌드가 아니면 바로 전환한다.
        if (NorveVanHelper.IsReveiwVersion == false)
        {
            OnNoticeShowAll();
        }
        else
        {
            NorveVanHelper.ShowNotices(OnNoticeShowAll);
        }
    }

    /// <summary>
    /// Polls once a frame until the controller has no pending tasks. It then resets the idle timer
    /// so loading time does not count as idle time, and starts the menu flow when PC data already
    /// exists or the tutorial flow otherwise. That flow runs as its own coroutine, so the
    /// two-second wait before the loading panel is removed and memory is unloaded runs alongside
    /// it.
    /// </summary>
    IEnumerator WaitForLoading()
    {
        while (0 < MaldivesUnityController.Instance.TaskCount)
        {
            yield return null;
        }

        ResetAbuse();
        isLoadingDone = true;

        UIManager.instance.InitWaitResponse();
        
        if (cachedInitGameData != null)
        {
            cachedInitGameData = null;
        }

        if (MonoSingleton<PCDataManager>.instance.Created)
        {
            StartCoroutine(WaitForLoadingMenu());    
        }
        else
        {
            StartCoroutine(WaitForLoadingTutorial());
        }
        
        yield return new WaitForSeconds(2.0f);
        
        if (MonoSingleton<UIPanelManager>.available == true)
            MonoSingleton<UIPanelManager>.instance.Remove("LoadingPanel");
      	
      	MemoryManager.UnloadAll(false);
    }

    /// <summary>
    /// Maps scene load progress from 0 to 1 onto a bar range of 0.5 to 0.9, so progress 0.5 shows
    /// 0.7. The bar then steps to 0.85, 0.9 and 0.99 as the sound controllers load.
    /// </summary>
    IEnumerator WaitForLoadingTutorial()
    {
        UILoadingPanel loadingPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("LoadingPanel") as UILoadingPanel;

        AsyncOperation loadingScene = SceneManager.LoadSceneAsync("tutorial_roundintro", LoadSceneMode.Additive);
        do
        {
            if (loadingPanel != null)
            {
                var progress = 0.5f + loadingScene.progress * 0.4f;
                loadingPanel.DisplayProgressBar(progress);
            }

            yield return null;
        }
        while (loadingScene.isDone == false);

        if (loadingPanel != null)
            loadingPanel.UpdateProgress(0.85f, 0.5f);
        
        SoundManager.Init("AudioController_InGame", false);
        
        if (loadingPanel != null)
            loadingPanel.UpdateProgress(0.9f, 0.5f);
        
        SoundManager.Init("AudioController_Tutorial", false);

        if (loadingPanel != null)
            loadingPanel.UpdateProgress(0.99f, 1.0f);

        // The boxers are preloaded one at a time, each waited on until it reports isDone.
        foreach (var boxer in boxers)
        {
            boxer.Preload();
            yield return new WaitUntil(() => boxer.isDone);
        }

        if (loadingPanel != null)
        {
            loadingPanel.UpdateProgress(1.0f, 0);
            loadingPanel.ClearProgressBar();
        }
        
        // The ready broadcast goes out only after the scene manager has finished the change, and
        // the intro scene opens only after a touch.
        Goto("TutorialIntroLoading");
        yield return new WaitUntil(() => MonoSingleton<GameManager>.instance.sceneManager.isDone);
        
        if (MonoSingleton<UIPanelManager>.available == true)
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnReadyDone");
        
        yield return new WaitForSeconds(0.5f);

        while (touchStart == false) 
        {
            yield return null;
        }

        SoundManager.OnReadyDone();
        
        Goto("TutorialIntro");
    }
    
    /// <summary>
    /// Loads the in-game sound controller and fills the progress bar. It then starts the notice
    /// step before preloading the boxers, so notices can be on screen while the boxers load.
    /// </summary>
    IEnumerator WaitForLoadingMenu()
    {
        UILoadingPanel loadingPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("LoadingPanel") as UILoadingPanel;

	    SoundManager.Init("AudioController_InGame");
	        
        if (loadingPanel != null)
            loadingPanel.UpdateProgress(1.0f, 0.2f);
        
        yield return new WaitForSeconds(0.2f);

        if (loadingPanel != null)
            loadingPanel.ClearProgressBar();

        ShowNotice();

        foreach (var boxer in boxers)
        {
            boxer.Preload();
            yield return new WaitUntil(() => boxer.isDone);
        }

        // The menu is reached only after the notice step is Done, the ready broadcast has gone out
        // and the player has touched.
        while (noticeDone != NoticeState.Done)
        {
            yield return null;
        }

        if (MonoSingleton<UIPanelManager>.available == true)
        {
            MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnReadyDone");
        }
            
        yield return new WaitForSeconds(0.5f);
        
        while (touchStart == false) 
            yield return null;

        SoundManager.OnReadyDone();
        
        var nextSceneName = "Menu";
        Goto(nextSceneName);
    }
    

    public void OnTouchStart()
    {
        touchStart = true;
    }
    
    /// <summary>
    /// Boxers are found by tag, and each is initialised before it is reset. ResetPosition then
    /// places them at their start marks.
    /// </summary>
    private void InitCharacter()
    {
		player = Character.FindWithTag("Player");
		enemy = Character.FindWithTag("Enemy");

        player.Init();
        enemy.Init();
        player.Reset();
        enemy.Reset();
        
        ResetPosition();
    }

    public override void OnReset()
    {
    }

    /// <summary>
    /// With no main camera nothing happens and blurEffect stays null, so ActivateBlurEffect does
    /// nothing afterwards.
    /// </summary>
    public void InitBlurEffect()
    {
        if (Camera.main == null)
            return;

        blurEffect = Camera.main.GetComponent<Blur>();
        if (blurEffect == null)
        {
            blurEffect = Camera.main.gameObject.AddComponent<Blur>();
        }

        if (blurEffect != null)
        {
            blurEffect.enabled = false;
        }
    }

    /// <summary>
    /// The order of creation here is the order every later loop over gameComponents follows.
    /// </summary>
    private void InitSystemComponent()
    {
        _roundSystem = new RoundSystem(this);
        gameComponents.Add(_roundSystem);

        _breakTimeSystem = new BreakTimeSystem(this);
        gameComponents.Add(_breakTimeSystem);

        _conditionSystem = new ConditionSystem();
        gameComponents.Add(_conditionSystem);

        foreach (GameComponent gameComponent in gameComponents)
        {
            gameComponent.Init();
        }
    }

    /// <summary>
    /// Each boxer stands half the configured distance from the origin on the z axis. With
    /// DistanceBoxers 4, the player stands at z = 2 turned 180 degrees and the enemy at z = -2 with
    /// no rotation. Velocities are cleared, both boxers face each other, and the camera is
    /// re-enabled to follow.
    /// </summary>
    public void ResetPosition()
    {
        float halfDistance = MonoSingleton<Constants>.instance.DistanceBoxers * 0.5f;
        player.transform.localPosition = new Vector3(0.0f, 0.0f, halfDistance);
        player.transform.localRotation =  Quaternion.Euler(0.0f, 180.0f, 0.0f);
        player.transform.localScale = Vector3.one;
        if (player.GetComponent<Rigidbody>()) player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        
        enemy.transform.localPosition = new Vector3(0.0f, 0.0f, -halfDistance);
        enemy.transform.localRotation =  Quaternion.identity;
        enemy.transform.localScale = Vector3.one;
        if (enemy.GetComponent<Rigidbody>()) enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;

        enemy.Facing();
        player.Facing();

        if (gameCamera != null)
        {
            gameCamera.enabled = true;
            gameCamera.isFollowing = true;
            gameCamera.Reset();
        }
    }

    public void ResetDistance()
    {
        // The boxer nearer the origin is kept in place as the anchor, and the other one is moved.
        Character baseBoxer = player.transform.localPosition.magnitude < enemy.transform.localPosition.magnitude ? player : enemy;

        ResetDistance(baseBoxer);
    }

    /// <summary>
    /// Moves the opponent along the horizontal line between the two boxers to exactly
    /// DistanceBoxers away. With the anchor at (0,0,1), the other boxer at (3,5,5) and a distance
    /// of 5, the flattened direction (3,0,4) normalises to (0.6,0,0.8), and the boxer lands at
    /// (3,0,5), taking the anchor's height. If the two boxers share a horizontal spot, the
    /// direction is zero and the moved boxer lands on the anchor.
    /// </summary>
    private void ResetDistance(Character baseBoxer)
    {
        Character targetBoxer = GetOpponent(baseBoxer);

        if (baseBoxer == null || targetBoxer == null)
            return;

        Vector3 basePosition = baseBoxer.transform.localPosition;
        Vector3 targetPosition = targetBoxer.transform.localPosition;
        Vector3 diffVector = targetPosition - basePosition;

        diffVector.y = 0.0f;
        diffVector.Normalize();

        float distance = MonoSingleton<Constants>.instance.DistanceBoxers;

        targetBoxer.transform.localPosition = baseBoxer.transform.localPosition + (diffVector * distance);
    }

    /// <summary>
    /// Saves both boxers, overwriting any earlier saved values.
    /// </summary>
    public void BackupPositions()
    {
        foreach (Character boxer in boxers)
        {
            BackupPosition(boxer);
        }
    }

    public void RestorePositions()
    {
        // The keys are copied first because RestorePosition removes entries while this loop runs.
        var keys = new List<Character>(restorePositions.Keys);

        foreach (Character boxer in keys)
        {
            RestorePosition(boxer);
        }
    }

    private void BackupPosition(Character go)
    {
        restorePositions[go] = go.transform.localPosition;
        restoreRotationss[go] = go.transform.localRotation;
    }

    private void RestorePosition(Character go)
    {
        if (go == null)
            return;

        Vector3 restorePosition;
        if (restorePositions.TryGetValue(go, out restorePosition))
        {
            go.transform.localPosition = restorePosition;
            restorePositions.Remove(go);
        }

        Quaternion restoreRotation;
        if (restoreRotationss.TryGetValue(go, out restoreRotation))
        {
            go.transform.localRotation = restoreRotation;
            restoreRotationss.Remove(go);                                   
        }
    }

    public void ResetCharacter()
    {
        player.Reset();
        enemy.Reset();
    }

    /// <summary>
    /// Resets the VIP state of both skill systems.
    /// </summary>
    public void ResetVip()
    {
        player.skillSystem.ResetVip();
        enemy.skillSystem.ResetVip();
    }

    #endregion

    #region UnityFuction

    /// <summary>
    /// State labels are hidden, this object is registered as the PlayMaker global "gameManager",
    /// and DOTween is initialised. The scene manager is attached here so it exists before the scene
    /// events and Goto are used.
    /// </summary>
    void Awake()
    {
        PlayMakerGUI.EnableStateLabels = false;
        isLoadingDone = false;

        PlayMakerUtils.SetGlobalVariable("gameManager", gameObject);

        DOTween.Init();

        sceneManager = GetComponent<Champion.SceneManagement.GameSceneManager>();
        if (sceneManager == null)
            sceneManager = gameObject.AddComponent<Champion.SceneManagement.GameSceneManager>();
    }

    /// <summary>
    /// The order here decides which handler gets the back press first: UI, then game mode, then
    /// this object.
    /// </summary>
    void Start()
    {
        backs.Add(UIManager.instance);
        backs.Add(MonoSingleton<GameModeManager>.instance);
        backs.Add(this);

        UIManager.instance.InitForGame();
    }

    /// <summary>
    /// Round time advances only while playing or rounding. The security manager update and the
    /// runtime stamp run every frame either way.
    /// </summary>
    void Update()
    {
        if (playing == true || rounding == true)
            UpdateRounding();

        Marlboro.Security.SecurityManager.Instance.Update();

        latestRuntime = Constants.UTCNow;
    }

    /// <summary>
    /// True once real time passes the restart time from GetAbuseRestartTime.
    /// </summary>
    public bool CheckAbuseRestart()
    {
        double restartTime = GetAbuseRestartTime();

        return (restartTime <= TimeEx.realtimeSinceStartup);
    }

    /// <summary>
    /// The table values are multiplied by 60, so they count minutes: an ABUSE_TIME of 10 gives a
    /// warning 600 seconds after the last input.
    /// </summary>
    private bool CheckAbuseWarning()
    {
        double warningTime = Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ABUSE_TIME] * 60;

        return (lastInputTime + warningTime <= TimeEx.realtimeSinceStartup);
    }

    /// <summary>
    /// Warning time plus limit time after the last input; with ABUSE_TIME 10 and ABUSE_LIMIT_TIME
    /// 5, the restart time is lastInputTime + 900 seconds.
    /// </summary>
    public double GetAbuseRestartTime()
    {
        double warningTime = Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ABUSE_TIME] * 60;
        double limitTime = Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ABUSE_LIMIT_TIME] * 60;

        double restartTime = warningTime + limitTime;

        return (lastInputTime + restartTime);
    }

    void LateUpdate()
    {
        UpdateAbuse();
    }

    private bool showAbuse
    {
        get { return MonoSingleton<UIPopupManager>.instance.IsShowPopup("AbusePopup"); }
    }

    /// <summary>
    /// A touch or key resets the idle timer only before the restart time and while the abuse popup
    /// is closed. Once the popup shows, input alone does not clear it. CheckAbuse runs every frame
    /// after this.
    /// </summary>
    void UpdateAbuse()
    {
        bool restartFlag = CheckAbuseRestart();

        if (restartFlag == false)
        {
            if (showAbuse == false)
            {
                if (Input.touchCount > 0 || Input.anyKeyDown == true)
                {
                    ResetAbuse();
                }
            }
        }

        CheckAbuse();
    }

    void UpdateRounding()
    {
        // Zero time is fed while paused, while a boxer is down, or when no round is running, so
        // the round clock stops during a down even though Update still calls this. System
        // components update before the boxers.
        float deltaTime = false == paused && false == isSomeoneDown && rounding ? Time.deltaTime : 0.0f;

        GameTime.Update(deltaTime);

        for (int i = 0; i < gameComponents.Count; i++)
        {
            gameComponents[i].UpdateRoundTime();
        }

        player.UpdateRoundTime();
        enemy.UpdateRoundTime();
    }

    public void ResetAbuse()
    {
        lastInputTime = TimeEx.realtimeSinceStartup;
    }

    /// <summary>
    /// The idle popup opens only once the warning time has passed, loading and notices are done, no
    /// web view is showing, and the popup is not already open.
    /// </summary>
    private void CheckAbuse()
    {
        bool showFlag = CheckAbuseWarning();

        if (showFlag == false)
            return;

        if ((isLoadingDone == false) || (noticeDone != NoticeState.Done))
            return;

        if (UIWebviewWidget.showWebview == true)
            return;

        if (showAbuse == true)
            return;

        UIPopupUtil.ShowPopup("AbusePopup", null);
    }

    #endregion

    #region Game Functions

    /// <summary>
    /// Notifications are registered and each system component handles quit before the application
    /// itself quits.
    /// </summary>
    public static void Quit()
    {
        if (MonoSingleton<GameManager>.available == true)
        {
            MonoSingleton<GameManager>.instance.RegisterNotifications();

            foreach (GameComponent component in MonoSingleton<GameManager>.instance.gameComponents)
            {
                component.OnApplicationQuit();
            }
        }

        UnityUtil.Quit();
    }

    public void ResetOpponentData()
    {
        searchedData = null;
        selectedMatchLogItem = null;
    }

    /// <summary>
    /// Clears every per-match value and history, then resets each system component. The down count
    /// starts at 1, matching CountDownStart.
    /// </summary>
    public void ResetForMatch()
    {
		isPlayerWin = false;
        isRentalGlove = false;
        currentRoundCount = 0;
        recoveryTouchCount = 0;
        removeClanBonusCount = 0;
		downCount = 1.0f;
		isCleanKO = false;

        attackHistory.Clear();

        megapunchHitter = null;
        firstAttacker = null;
        firstHitter = null;
        
        _HitStopTime = null;

        foreach (GameComponent gameComponent in gameComponents)
        {
            gameComponent.Reset();
        }
    }

    /// <summary>
    /// Clears key restrictions and turns character control input off.
    /// </summary>
    public void ResetInput()
    {
        _keyRestrictions = CommandID.Invalid;
        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
    }

    /// <summary>
    /// Changes the game manager scale kept in TimeEx; ResetTimeScale puts it back to 1.
    /// </summary>
    void SetTimeScale(float scale)
    {
        TimeEx.gameManagerTimeScale = scale;
    }

    void ResetTimeScale()
    {
        TimeEx.gameManagerTimeScale = 1.0f;
    }

	/// <summary>
	/// Match state, time scale and input are all reset, and any blur is turned off.
	/// </summary>
	public void Reset()
    {
        ResetForMatch();
        ResetTimeScale();
        ResetInput();

        if (blurEffect != null)
        {
            blurEffect.enabled = false;
        }
    }

    /// <summary>
    /// Calling this while already paused does nothing. Otherwise sequences stop, the game manager
    /// time scale goes to 0, and the round and break time systems are paused.
    /// </summary>
    public void Pause()
    {
        if (paused == true)
            return;

        MonoSingleton<SequenceManager>.instance.Pause();

        SetTimeScale(0.0f);

        paused = true;

        _roundSystem.Paused = true;
        _breakTimeSystem.Paused = true;
    }

    public void Resume()
    {
        // The count-in delay is used only while a round is running; outside a round the game
        // resumes at once.
        bool dealyFlag = rounding == true ? true : false;

        Resume(dealyFlag);
    }

    /// <summary>
    /// Does nothing when not paused; with the delay, the resume happens at the end of
    /// OnDelayResume.
    /// </summary>
    public void Resume(bool dealyFlag)
    {
        if (paused == false)
            return;

        if (dealyFlag == true)
        {
            StartCoroutine(OnDelayResume());
        }
        else
        {
            ForceResume();
        }
    }

    /// <summary>
    /// Undoes everything Pause set, without checking whether the game is paused.
    /// </summary>
    public void ForceResume()
    {
        MonoSingleton<SequenceManager>.instance.Resume();
        
        ResetTimeScale();

        paused = false;

        _roundSystem.Paused = false;
        _breakTimeSystem.Paused = false;
    }

    /// <summary>
    /// Only the cached flag changes, not the stored setting. The fight mode and the round panel are
    /// both told about the change.
    /// </summary>
    public void SetAutoMode(bool enable)
    {
        _AutoMode = enable;


        FightMode fightMode = curGameMode as FightMode;
        if (fightMode != null)
            fightMode.OnAutoModeChange();

        if (MonoSingleton<UIPanelManager>.available == true)
            MonoSingleton<UIPanelManager>.instance.BroadcastToPanel(UIPanelManager.RoundPanelName, "OnAutoModeChange");
    }

    public void ToggleAutoMode()
    {
        FightMode fightMode = curGameMode as FightMode;
        if (fightMode != null)
            fightMode.ToggleAutoMode();
    }

    public bool CanAutoMode()
    {
        FightMode fightMode = curGameMode as FightMode;
        
        return (fightMode != null) && fightMode.CanAutoMode();
    }

    /// <summary>
    /// Waits two seconds of real time, so it still runs while the game time scale is 0. The shown
    /// number is the ceiling of the remaining time: with 1.6 seconds left it shows ResumeCount_2,
    /// and with 0.4 left ResumeCount_1. A count of zero is never shown. The screen stays dimmed
    /// until ForceResume.
    /// </summary>
    IEnumerator OnDelayResume()
    {
        double dealyTime = TimeEx.realtimeSinceStartup + 2.0f;
        int cachedTime = 0;

        UIWaitResponse.instance.Dimmed(true, 0.47f);

        while (TimeEx.realtimeSinceStartup < dealyTime)
        {
            double delay = dealyTime - TimeEx.realtimeSinceStartup;
            int second = (int)System.Math.Ceiling(delay);

            if (cachedTime != second)
            {
                cachedTime = second;

                if (cachedTime != 0)
                {
                    string prefabName = string.Format("ResumeCount_{0}", cachedTime);
                    MonoSingleton<UIPanelManager>.instance.ShowRoundEffect(prefabName, UIPanelManager.RoundPanelName);
                }
            }

            yield return null;
        }

        UIWaitResponse.instance.Dimmed(false, 0.47f);

        ForceResume();
    }

    /// <summary>
    /// Skipped when either boxer has touched the ring or is already hit-moving. Otherwise the
    /// opponent of the target is called with true and the target with false.
    /// </summary>
    public void HitMove(Character target)
    {
        Character targetBoxer = GetOpponent(target);
        if (targetBoxer == null || target == null)
            return;

        if (targetBoxer.wasRingCollision == true ||
            target.wasRingCollision == true ||
            targetBoxer.isHitMoving == true ||
            target.isHitMoving == true)
        {
            return;
        }

        targetBoxer.HitMove(true);
        target.HitMove(false);
    }

    /// <summary>
    /// Skipped when the current mode turns in-game vibration off, or while auto mode plays for the
    /// player.
    /// </summary>
    public void GameVibrate(float seconds)
    {
        if (null != MonoSingleton<GameModeManager>.instance.curGameMode)
        {
            if (false == MonoSingleton<GameModeManager>.instance.curGameMode.useVibrateInGame)
                return;
        }

        if (GameManager.autoMode)
            return;

        BaseVibrate(seconds);
    }

    /// <summary>
    /// When the player is in the Hit state the enemy is taken, otherwise the player. A longer skill
    /// duration is used when that boxer's last attack came from a skill. Unlike GameVibrate, auto
    /// mode does not suppress this vibration.
    /// </summary>
    public void DownVibrate()
    {
        Character target = player.CheckState(BoxerState.Hit) ? enemy : player;
        
        float vibrateSecond = target.lastUseSkill != null ? 
            MonoSingleton<Constants>.instance.skillDownVibrateSeconds : MonoSingleton<Constants>.instance.downVibrateSeconds;

        if (null != MonoSingleton<GameModeManager>.instance.curGameMode)
        {
            if (false == MonoSingleton<GameModeManager>.instance.curGameMode.useVibrateInGame)
                return;
        }

        BaseVibrate(vibrateSecond);
    }

    public void CounterVibrate()
    {
        Character target = player.CheckState(BoxerState.Hit) ? enemy : player;
        
        float vibrateSecond = target.lastUseSkill != null ? 
            MonoSingleton<Constants>.instance.skillCounterVibrateSeconds : MonoSingleton<Constants>.instance.counterVibrateSeconds;

        if (null != MonoSingleton<GameModeManager>.instance.curGameMode)
        {
            if (false == MonoSingleton<GameModeManager>.instance.curGameMode.useVibrateInGame)
                return;
        }

        if (GameManager.autoMode)
            return;

        BaseVibrate(vibrateSecond);
    }

    /// <summary>
    /// Ignores the mode's vibration setting; only the vibration option and the minimum length in
    /// BaseVibrate apply.
    /// </summary>
    public void NotificationVibrate()
    {
        BaseVibrate(MonoSingleton<Constants>.instance.notificationVibrateSeconds);
    }

    /// <summary>
    /// Durations under 0.01 seconds are ignored, and seconds turn into milliseconds for the native
    /// call: 0.25 becomes 250.
    /// </summary>
    protected void BaseVibrate(float seconds)
    {
        if (seconds < 0.01f)
            return;

        if (Options.vibration == false)
            return;

        MaldivesNative.Vibrate((long)(seconds * 1000));
    }

    /// <summary>
    /// Clears play state and clocks, waits a frame, resets services, pools and purchase state, and
    /// then loads the Authenticate scene. The systemReset flag is cleared right after the load is
    /// requested.
    /// </summary>
    public static IEnumerator SystemReset()
    {
        systemReset = true;

        paused = false;
        playing = false;
        GameTime.Reset();
        TimeEx.Reset();

        yield return null;

        MatchService.ClearUnexpectedMissionData();
		MaldivesUnityController.Instance.Reset();
        MonoSingleton<SequenceManager>.instance.OnReset();

        MaldivesPurchase.Instance.Reset();

        EffectObject.DestroyPool();
        GameService.OnReset();

        SceneManagerExtension.LoadScene("Authenticate");
        systemReset = false;

        yield break;
    }

    /// <summary>
    /// Clears play state and clocks like the first half of SystemReset, without reloading anything.
    /// </summary>
    public static void EndTutorialSystemReset()
    {
        paused = false;
        playing = false;
        GameTime.Reset();
        TimeEx.Reset();
    }

    public static bool IsPlayer(GameObject boxer)
    {
        return (player != null && player.cachedGameObject == boxer);
    }

    public static bool IsPlayer(Character boxer)
    {
        return (player == boxer);
    }

    public static bool IsEnemy(Character boxer)
    {
        return (enemy == boxer);
    }

    /// <summary>
    /// Any boxer that is not the player, including null, gets the player back.
    /// </summary>
    public static Character GetOpponent(Character boxer)
    {
        return IsPlayer(boxer) ? enemy : player;
    }

    /// <summary>
    /// Matches on the cached game object; null when neither boxer owns it.
    /// </summary>
    public static Character GetBoxer(GameObject go)
    {
        foreach (Character boxer in boxers)
        {
            if (boxer != null && boxer.cachedGameObject == go)
                return boxer;
        }

        return null;
    }

    /// <summary>
    /// A boxer that is down is not stopped.
    /// </summary>
    public void StopBoxers()
    {
        if (player.isDown == false)
        {
            player.Stop();
        }

        if (enemy.isDown == false)
        {
            enemy.Stop();
        }
    }

    /// <summary>
    /// Ends play, resets the match, time scale and input, stops both boxers and the camera, and
    /// clears the fight ad group and the enemy staff info.
    /// </summary>
    public void QuitGame()
    {
        _playing = false;

        Reset();

        MonoSingleton<InputManager>.instance.isMultiTouchEnabled = false;

        StopBoxers();
        
        if (MonoSingleton<GameCamera>.available == true)
            MonoSingleton<GameCamera>.instance.Reset();

        MonoSingleton<AdManager>.instance.Reset(Marlboro.Advertisement.Group.Fight);

        MonoSingleton<StaffManager>.instance.ResetEnemyStaffInfo();
    }

    /// <summary>
    /// With a KO, the target takes damage equal to its current HP. Otherwise the HP damage is the
    /// winner's HP lead plus 10, clamped at 0 and at the target's HP: winner 60 against target 50
    /// gives 20, leaving the target on 30, while winner 60 against target 80 gives 0.
    /// </summary>
    public void ForceEndGame(bool win, bool ko)
    {
        Character boxer = win ? player : enemy;
        Character target = GetOpponent(boxer);

        float damageHP = 0;
        float damageDP = 0;

        if (ko)
        {
            damageHP = target.curHP;
            damageDP = target.curHP;
        }
        else
        {
            damageHP = Mathf.Clamp(boxer.curHP - target.curHP + 10, 0, target.curHP);
            damageDP = Mathf.Clamp(boxer.curDP - target.curDP + 10, 0, target.curHP);
        }
        target.ProcDamage(damageHP, damageDP);

        StopBoxers();

        // The KO prophecy succeeds only for a winner who made one and won by KO; the losing side's
        // prophecy is marked as failed.
        if (boxer.gameResultAttribute.isKoProphecy) boxer.gameResultAttribute.isKoProphecySucceed = ko;
        target.gameResultAttribute.isKoProphecySucceed = false;

        if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
        {
            MonoSingleton<SuperrichMissionManager>.instance.SetIsKOWin(ko);
            MonoSingleton<SuperrichMissionManager>.instance.UpdateHPRate(Mathf.CeilToInt(player.normalizeHP * 100f));
        }

        AiManager.OnRoundEnd();

        CountDownStop();

        if (MonoSingleton<EventDelegateManager>.available == true) 
            MonoSingleton<EventDelegateManager>.instance.Execute<MatchEventHandler>(EventExecuteID.GameEnd, null, (x, y) => { x.OnEndGame(); });

        GameResult();
    }

    /// <summary>
    /// The surrender path: the loser is flagged as surrendered, and as KO-downed when ko is true.
    /// The round ends at once, while the result waits one frame in DelayedGameResult. That
    /// coroutine is started by name, which lets StopCoroutine stop it by name.
    /// </summary>
    public void ForceEndGameV2(bool win, bool ko)
    {
        Surrending = true;
        
        StopBoxers();

        Character boxer = win ? player : enemy;
        Character target = GetOpponent(boxer);

        float damageHP = 0;
        float damageDP = 0;

        if (ko)
        {
            damageHP = target.curHP;
            damageDP = target.curHP;
        }
        else
        {
            damageHP = Mathf.Clamp(boxer.curHP - target.curHP + 10, 0, target.curHP);
            damageDP = Mathf.Clamp(boxer.curDP - target.curDP + 10, 0, target.curHP);
        }

        target.ProcDamage(damageHP, damageDP);

        if (boxer.gameResultAttribute.isKoProphecy) boxer.gameResultAttribute.isKoProphecySucceed = ko;
        target.gameResultAttribute.isSurrender = true;
        target.gameResultAttribute.isKoDown = ko;
        target.gameResultAttribute.isKoProphecySucceed = false;

        AiManager.OnRoundEnd();
        SoundManager.OnRoundEnd();
        RoundEnd();

        CountDownStop();

        StartCoroutine("DelayedGameResult");

        Surrending = false;
    }

    IEnumerator DelayedGameResult()
    {
        yield return new WaitForEndOfFrame();

        GameResult();
    }

    public void ForceQuitGame()
    {
        // The static quit flag is raised before QuitGame so replay code sees the forced quit.
        ReplayFightMode.bForceQuit = true;

        QuitGame();

        DismissMode();
    }

    /// <summary>
    /// Clears VIP state, characters, effects and opponent data, then resumes without delay before
    /// QuitGame.
    /// </summary>
    public void ForceQuitReplay()
    {
        ReplayFightMode.bForceQuit = true;

        CountDownStop();

        ResetVip();
        ResetCharacter();
        ResetEffects();
        ResetOpponentData();

        ForceResume();

        QuitGame();
    }

    /// <summary>
    /// Resumes at once. If the round has not started yet, the intro sequence is stopped and its end
    /// is signalled. One frame later the player loses by KO through ForceEndGameV2(false, true).
    /// </summary>
    public void ForceForgiveGame()
    {
        Resume(false);

		if (roundSystem.CheckState(RoundState.Invalid))
		{
            MonoSingleton<SequenceManager>.instance.Stop();
			MonoSingleton<SequenceManager>.instance.OnRoundIntroNpcEnd(null);
		}

		StartCoroutine("DelayedForceForgiveGame");
    }

	IEnumerator DelayedForceForgiveGame()
	{
		yield return new WaitForEndOfFrame();

		ForceEndGameV2(false, true);
	}
    
    public void ReplayQuitGame()
    {
        Resume(false);

        QuitGame();
        Reset();
    }

    /// <summary>
    /// Every pooled damage, round and hit effect is returned before the effect pool is destroyed.
    /// </summary>
    public void ResetEffects()
    {
        PoolExtension.DespawnAll(PoolExtension.PoolName.DamageEffect);
        PoolExtension.DespawnAll(PoolExtension.PoolName.RoundEffect);
        PoolExtension.DespawnAll(PoolExtension.PoolName.HitEffect);

        EffectObject.DespawnAll();

        EffectObject.DestroyPool();
    }

    public void ContinueRound()
    {
        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).RoundContinueEvent();
        }
    }

    public void IntroNpcContinue()
    {
        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).IntroNpcContinueEvent();
        }
    }

    /// <summary>
    /// Starts play only when the round system accepts the ready; character control input is then
    /// turned off.
    /// </summary>
    public bool PlayerReady()
    {
        if (_roundSystem.PlayerReady() == true)
        {
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
            
            _playing = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same as PlayerReady, but character control input is turned on.
    /// </summary>
    public bool InfiniteModeStart()
    {
        if (_roundSystem.InfiniteModeStart() == true)
        {
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;

            _playing = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Stops the boxers and records an END_ROUND replay event before the fight mode is told.
    /// </summary>
    public void RoundEnd()
    {
        StopBoxers();

        OnRoundListener(false);

        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).RoundEndEvent();
        }
    }

    public void OnFight()
    {
        FightMode fightMode = curGameMode as FightMode;
        if (fightMode == null)
            return;

        fightMode.OnFight();
    }

    /// <summary>
    /// Called when CountDown runs out; it does nothing outside a fight mode.
    /// </summary>
    private void KnockOut()
    {
        FightMode fightMode = curGameMode as FightMode;
        if (fightMode == null)
            return;

        fightMode.KOEvent();
    }

    public void PracticeModeStart()
    {
        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;

        _playing = true;
    }

    public void PracticeModeEnd()
    {
        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;

        _playing = false;
    }

    /// <summary>
    /// Does nothing when nobody is down. Queued commands are dropped first so neither boxer acts on
    /// them after the down. The KO counts as clean when the downed boxer's HP is exactly 0.
    /// </summary>
    public void OnHitDown()
    {
        if (downPlayer == null)
        {
            return;
        }

        player.ClearQueuedCommands();
        enemy.ClearQueuedCommands();

		isCleanKO = downPlayer.curHP == 0;
        foreach (Character boxer in boxers)
        {
            boxer.OnHitDown(downPlayer);
        }

        _roundSystem.DownEvent();

        AiManager.OnDown(downPlayer);

        SoundManager.OnDown(downPlayer);

        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).DownEvent();
        }

        OnIncreaseDownCount(downPlayer);

        MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
    }

    /// <summary>
    /// Only rounds 1 to 3 have their own counter; any other round number adds to none. A down of
    /// the player also counts for the active mission.
    /// </summary>
    private void OnIncreaseDownCount(Character target)
    {
        switch (currentRoundCount)
        {
            case 1:
                target.gameResultAttribute.Round1DownCount++;
                break;

            case 2:
                target.gameResultAttribute.Round2DownCount++;
                break;

            case 3:
                target.gameResultAttribute.Round3DownCount++;
                break;
        }

        // MissionProgress : Superrich
        if (target == player && MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
            MonoSingleton<SuperrichMissionManager>.instance.CountBeDown();
    }

    public void RoundResume()
    {
        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).RoundResumeEvent();
        }
    }

    public void NotifyGameResult()
    {
        // Shows the Win or Lose round effect according to isPlayerWin.
        string prefabName = isPlayerWin == true ? "Win" : "Lose";
        MonoSingleton<UIPanelManager>.instance.ShowRoundEffect(prefabName, UIPanelManager.RoundPanelName);
    }

    /// <summary>
    /// Packs the reward and rank data into an intent for the result scene. A replay goes to
    /// ReplayWaitMode and this data is not used. Any other match opens GameResult, unlocks a new
    /// skill when the level changed, refreshes contents unlocks and requests the winning reward
    /// state. Play ends either way.
    /// </summary>
    public void PrepareGameResult(GameType prevGameType, int trophyDelta = 0, MatchResult matchResult = null, bool isFirstClear = false, bool changeWeek = false, int leaderScore = 1, long gold = 1, long max_gold = 1, List<GameItemReward> rewards = null, int deltaRank = 0, int boxQuality = 1)
    {
        Intent newIt = new Intent();
        newIt.AddIntentData("changedLeaderScore", trophyDelta);
        newIt.AddIntentData("trophy", leaderScore);
        newIt.AddIntentData("rewards", rewards);
        newIt.AddIntentData("boxQuality", boxQuality);

        newIt.AddIntentData("SetMatchResultData", matchResult);
        newIt.AddIntentData("_prevGameMode", prevGameType);
        newIt.AddIntentData("isWeekChanged", changeWeek);
        newIt.AddIntentData("isFirstClear", isFirstClear);
        newIt.AddIntentData("plunGold", gold);
        newIt.AddIntentData("max_plunGold", max_gold);


        if (prevGameType != GameType.ReplayFightMode)
        {
            ChangeGameMode(GameType.GameResult, newIt);

            if (matchResult != null && matchResult.LEVELUP_RESULT != null && matchResult.LEVELUP_RESULT.CURRENT_LEVEL != matchResult.LEVELUP_RESULT.PREV_LEVEL)
                MonoSingleton<SkillManager>.instance.SetGetNewSkill(matchResult.LEVELUP_RESULT.CURRENT_LEVEL);

            RefreshContentsUnlock();
            UpdateWinningRewardNotification();
        }
        else
        {
            ChangeGameMode(GameType.ReplayWaitMode);
        }

        _playing = false;
    }

	/// <summary>
	/// Uses a ready-made context for the result scene; play ends as in the other overload.
	/// </summary>
	public void PrepareGameResult(Intent context)
	{
		ChangeGameMode(GameType.GameResult, context);
		_playing = false;
	}

    public void RefreshContentsUnlock()
    {
        if (contentsUnlock != null)
        {
            contentsUnlock.Refresh();
        }
    }

    /// <summary>
    /// Asks for the time box info and, on success with data, updates the winning reward
    /// notification with its points.
    /// </summary>
    void UpdateWinningRewardNotification()
    {
        TimeBoxService.RequestTimeBoxInfo((MaldivesResult req_result, Marlboro.UserData.PlayerTimeBox timeBoxData) =>
        {
            if (req_result.isSuccess && timeBoxData != null)
            {
                NotificationExtension.SetWinningReward(timeBoxData.winningbox_point);
            }
        });
    }

    /// <summary>
    /// A running break time is ended first. If an ad is shown, result processing moves to OnAdShow;
    /// otherwise it runs at once.
    /// </summary>
    public void GameResult()
    {
        if (breakTimeSystem.Processing)
        {
            breakTimeSystem.End();
        }
        
        if (ShowAd() == true)
            return;

        ProcGameResult();
    }

    /// <summary>
    /// Nothing happens outside a fight mode. The winner is computed first, so the ROUND_RESULT
    /// replay event and the result event both see it. Recording stops unless this is a replay.
    /// </summary>
    private void ProcGameResult()
    {
        FightMode fightMode = curGameMode as FightMode;
        if (fightMode == null)
            return;

        isPlayerWin = fightMode.CalcPlayerWin();

        OnRoundListener(true);

        AiManager.OnGameOver();

        if (MonoSingleton<EventDelegateManager>.available == true) 
            MonoSingleton<EventDelegateManager>.instance.Execute<MatchEventHandler>(EventExecuteID.GameEnd, null, (x, y) => { x.OnEndGame(); });

        MonoSingleton<GameCamera>.instance.Reset();

        fightMode.GameResultEvent();

        if (!MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode))
            MonoSingleton<ReplayManager>.instance.OnStopRecord();
    }

    public void BreakTimeStart()
    {
        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).BreakTimeEvent();
        }
    }

    /// <summary>
    /// Started by name so that CountDownStop can stop it by name.
    /// </summary>
    public void CountDownStart()
    {
        downCount = 1.0f;
        StartCoroutine("CountDown");
    }

    public void CountDownStop()
    {
        StopCoroutine("CountDown");
        // A count stopped (the boxer up) is over: a replay's events wait for no count's end until the next down's.
        downCount = 1.0f;
    }

    /// <summary>
    /// Counts only for a downed boxer with a down recovery system. Each count shows CountDown_N
    /// (1.0 formats as "1"), waits RealTimePerSec, and holds while paused. With RecoveryTime 10,
    /// counts 1 to 10 are shown and the KO follows after the tenth wait. An AI boxer with
    /// recoveryTime 3 recovers right after the third wait, and no KO happens.
    /// </summary>
    IEnumerator CountDown()
    {
        DownRecoverySystem targetDownRecovery = null;

        if (MonoSingleton<GameManager>.instance.downPlayer != null)
            targetDownRecovery = MonoSingleton<GameManager>.instance.downPlayer.downRecoverySystem;

        if (targetDownRecovery == null)
            yield break;

        bool isAiDownRecoverySystem = (targetDownRecovery is AiDownRecoverySystem);

        float realTime = Constants.DownRecovery.RealTimePerSec;
        int timeCount = (int)Constants.DownRecovery.RecoveryTime;

        WaitForSeconds delay = new WaitForSeconds(realTime);
        while (downCount <= timeCount)
        {
            string prefabName = string.Format("CountDown_{0}", downCount);
            GameObject countDownObj = MonoSingleton<UIPanelManager>.instance.ShowRoundEffect(prefabName, UIPanelManager.RoundPanelName);
            if (countDownObj != null)
            {
                AutoDestroy destroy = countDownObj.GetComponent<AutoDestroy>();
                if (destroy != null)
                {
                    destroy.duration = realTime;
                }
            }

            yield return delay;

            while (paused == true)
            {
                yield return null;
            }

            if (isAiDownRecoverySystem && targetDownRecovery.recoveryTime <= downCount)
            {
                targetDownRecovery.RecoveryCompleted(false);
                yield break;
            }
            downCount++;
        }

        targetDownRecovery.KOEventHandler();
        KnockOut();
    }

    public void PauseBoxers()
    {
        foreach (Character boxer in boxers)
        {
            boxer.Pause();
        }
    }

    public void ResumeBoxers()
    {
        foreach (Character boxer in boxers)
        {
            boxer.Resume();
        }
    }

    /// <summary>
    /// Saves positions before the megapunch event so ResumeForCutscene can put the boxers back.
    /// </summary>
    public void PauseForCutscene()
    {
        BackupPositions();
        
        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).MegapunchEvent();
        }

        PauseBoxers();

        _roundSystem.Pause();

        MonoSingleton<SequenceManager>.instance.Pause();
    }

    /// <summary>
    /// The round resumes only when nobody is down; otherwise the down flow keeps the round stopped.
    /// </summary>
    public void ResumeForCutscene()
    {
        RestorePositions();
        ResumeBoxers();

        if (MonoSingleton<GameManager>.instance.isSomeoneDown == false)
        {
            _roundSystem.Resume();
            RoundResume();
        }

        UIRoot.Broadcast("OnResumeForCutscene");

        MonoSingleton<SequenceManager>.instance.Resume();
    }

    /// <summary>
    /// Undefined side names are ignored. megapunchHitter must already be set when a name is valid.
    /// </summary>
    public void SetMegaPunchSideType(string sideName)
    {
        if (EnumUtil<SideType>.Instance.IsDefined(sideName) == false)
            return;

        SideType sideType = EnumUtil<SideType>.Instance.Parse(sideName);

        megapunchHitter.SetSide(sideType);
    }

    /// <summary>
    /// The GameType name is used as the scene name.
    /// </summary>
    public void ChangeGameMode(GameType type)
    {
        Goto(type.ToString());
    }

    public void ChangeGameMode(GameType type, Intent context)
    {
        Goto(type.ToString(), context);
    }

    public GameObject ProloadPanel(string panelName)
    {
        return MonoSingleton<UIPanelManager>.instance.GetPreload(panelName);
    }

    /// <summary>
    /// Goes through the same handler chain as the back button.
    /// </summary>
    public void DismissMode()
    {
        OnBackButton();
    }

    public bool CheckRoundState(RoundState state)
    {
        if (roundSystem == null)
            return false;

        return roundSystem.CheckState(state);
    }

    public bool CheckGameMode(GameType type)
    {
        if (MonoSingleton<GameModeManager>.instance != null)
            return MonoSingleton<GameModeManager>.instance.CheckGameMode(type);

        return false;
    }

    public GameMode FindModeByType(GameType type)
    {
        if (MonoSingleton<GameModeManager>.instance != null)
            return MonoSingleton<GameModeManager>.instance.FindModeByType(type);

        return null;
    }

    /// <summary>
    /// Null when the manager is missing or the named mode is not of type T.
    /// </summary>
    public T GetGameMode<T>(string modeName) where T : GameMode
    {
        if (MonoSingleton<GameModeManager>.instance == null)
            return null;

        T fightMode = MonoSingleton<GameModeManager>.instance.Get(modeName) as T;

        return fightMode;
    }
    #endregion

    #region private Function

    protected void WriteSystemMessage(string msg)
    {
        UISystemMessage.instance.Write(msg, 1.0f);
    }

    /// <summary>
    /// Does nothing when there is no manager or no blur component.
    /// </summary>
    public static void ActivateBlurEffect(bool active)
    {
        if (MonoSingleton<GameManager>.instance == null || MonoSingleton<GameManager>.instance.blurEffect == null)
            return;

        MonoSingleton<GameManager>.instance.blurEffect.enabled = active;
    }

    /// <summary>
    /// Touching each EnumUtil instance creates it during Init instead of at first use later.
    /// </summary>
    protected void PreloadEnum()
    {
        EnumUtil<AttackType> at = EnumUtil<AttackType>.Instance;
        EnumUtil<BoxerState> bs = EnumUtil<BoxerState>.Instance;
        EnumUtil<Marlboro.AI.AiModuleType> amt = EnumUtil<Marlboro.AI.AiModuleType>.Instance;
        EnumUtil<AiEventType> aet = EnumUtil<AiEventType>.Instance;
		EnumUtil<Marlboro.UserData.PlayLogType> plt = EnumUtil<Marlboro.UserData.PlayLogType>.Instance;
		EnumUtil<Marlboro.Experience.eExperience> ee = EnumUtil<Marlboro.Experience.eExperience>.Instance;
        EnumUtil<Marlboro.GameItem.CostumeType> ct = EnumUtil<Marlboro.GameItem.CostumeType>.Instance;
        EnumUtil<PartsMaterialType> pmt = EnumUtil<PartsMaterialType>.Instance;

        EnumUtil<TrainingManager.CoachScriptState> css = EnumUtil<TrainingManager.CoachScriptState>.Instance;
        EnumUtil<Marlboro.Stat.StatType> st = EnumUtil<Marlboro.Stat.StatType>.Instance;
        EnumUtil<StatCategory> sc = EnumUtil<StatCategory>.Instance;
        EnumUtil<Marlboro.Notification.NotificationTypes> nt = EnumUtil<Marlboro.Notification.NotificationTypes>.Instance;
        EnumUtil<Evdebex.Skill.SkillAbilityType> sat = EnumUtil<Evdebex.Skill.SkillAbilityType>.Instance;
        EnumUtil<Marlboro.MatchRound.MatchResultGrade> mrg = EnumUtil<Marlboro.MatchRound.MatchResultGrade>.Instance;
        EnumUtil<Marlboro.GameItem.MainOptionType> mot = EnumUtil<Marlboro.GameItem.MainOptionType>.Instance;
        EnumUtil<Marlboro.Achievement.MissionTab> mt = EnumUtil<Marlboro.Achievement.MissionTab>.Instance;
        EnumUtil<CommandID> cmdId = EnumUtil<CommandID>.Instance;
    }

    /// <summary>
    /// Works only while playing with both boxers present, and only when the enemy is down and in
    /// the Recovery state.
    /// </summary>
    public void Provoke()
    {
        if (playing == false || player == null || enemy == null || enemy.isDown == false)
            return;

        if (enemy.CheckState(BoxerState.Recovery) == false)
            return;

        player.Provoke();
    }

    public void OnFakeFunctionCall()
    {
        for (int i = 0; i < boxers.Length; i++)
        {
            boxers[i].OnFakeFunctionCall();
        }
    }

    /// <summary>
    /// 거리 단축같이 플레이어가 Attack Skill을 사용하지 않는 스킬의 경우 Attack Result다음 턴에 
    /// 스킬이 유지되는 경우가 있습니다.그래서 중간에 스킬이 있는 경우 인터럽트 해줍니다.
    /// </summary>
    private void ResetAttackResult(Character hitter, Character target)
    {
        // Both sides are checked, since either may hold a non-attack skill; attack-type skills are
        // left alone.
        if (hitter.skillExecuteItemData != null &&
            hitter.skillExecuteItemData.Skill_Type != SkillType.Attack)
        {
            hitter.ResetSkillExecute();
        }

        if (target.skillExecuteItemData != null &&
            target.skillExecuteItemData.Skill_Type != SkillType.Attack)
        {
            target.ResetSkillExecute();
        }
    }

    /// <summary>
    /// 스킬 이펙트를 생성합니다.
    /// </summary>
    public void SpawnSkillEffect(Character hitter)
    {
        // Skipped when there is no current attack or hit effects are turned off in the options.
        if (hitter == null || hitter.curAttack == null || Options.hitEffect == false)
            return;

        hitter.skillSystem.SpawnSkillEffect();
    }

    /// <summary>
    /// Invariant culture keeps the decimal point fixed whatever the device locale, so 12.5 is
    /// recorded as "12.5" and never "12,5". The three values are passed in the order given.
    /// </summary>
    public void OnStatListener(Character target, float[] stats)
    {
        StringBuilder param = new StringBuilder();
        param.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", stats[0], stats[1], stats[2]);
        OnReplayListener(target, ACTION_TYPE.STAT_UPDATE, param.ToString());
    }

    /// <summary>
    /// Records the boxer's current HP, DP and rage gauge in that order.
    /// </summary>
    public void OnStatListener(Character target)
    {
        StringBuilder param = new StringBuilder();
        param.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", target.curHP, target.curDP, target.rageGauge);
        OnReplayListener(target, ACTION_TYPE.STAT_UPDATE, param.ToString());
    }

    /// <summary>
    /// The event is always recorded against the downed boxer, not the target argument.
    /// ProcAttackResult passes -1 as the skill ID, and megapunch downs pass the megapunch skill ID.
    /// </summary>
    public void OnDownListener(Character target, int skill_ID)
    {
        if (isSomeoneDown && downPlayer != null)
            OnReplayListener(downPlayer, ACTION_TYPE.Boxer_Down, skill_ID.ToString());
    }

    public void OnResultListener(Character hitter, Character target, AttackResult result)
    {
        // Megapunch results are skipped here because ProcMegaPunchDamage records them through
        // OnMegaPunchListener.
        if (result.type == AttackResultType.MegaPunch)
            return;
		
		StringBuilder param = new StringBuilder();
		param.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", result.type.ToString(), result.damageHP, result.damageDP, target.rageGauge);
        OnReplayListener(hitter, ACTION_TYPE.RESULT_STATE, param.ToString());
    }

    public void OnMegaPunchListener(Character target, AttackResult result)
    {
        StringBuilder param = new StringBuilder();
		param.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", AttackResultType.MegaPunch.ToString(), result.damageHP, result.damageDP, target.rageGauge);
        OnReplayListener(target, ACTION_TYPE.RESULT_STATE, param.ToString());
    }

    /// <summary>
    /// Records the skill ID followed by the side name.
    /// </summary>
    public void OnSkillListener(Character target, SideType sideType, int skill_ID)
    {
        StringBuilder param = new StringBuilder();
        param.Append(skill_ID.ToString() + "," + sideType.ToString());
        OnReplayListener(target, ACTION_TYPE.SKILL_EXECUTE, param.ToString());
    }

    private void OnRoundListener(bool isGameResult)
    {
        // A game result records "Win," or "Lose," followed by "Ko" or "None"; a KO here needs play
        // still running with a boxer down.
        if (isGameResult)
        {
            StringBuilder param = new StringBuilder();
            param.Append((bool)MonoSingleton<GameManager>.instance.isPlayerWin ? "Win," : "Lose,");
            param.Append(MonoSingleton<GameManager>.instance.isKO ? "Ko" : "None");
            OnReplayListener(player, ACTION_TYPE.ROUND_RESULT, param.ToString());
        }
        else
        {
            OnReplayListener(player, ACTION_TYPE.END_ROUND, string.Empty);
        }
    }

    /// <summary>
    /// Empty fields stay in place, so HP 80, DP 20, rage 0.5 with only vipExecute set gives
    /// "80,20,0.5,,vipExecute".
    /// </summary>
    public void OnWakeUpListener(Character target, bool immediately, bool vipExecute)
    {
        if (ReplayManager.available == false)
            return;

        string strImmediately = immediately ? "immediately" : string.Empty;
        string strVipExecute = vipExecute ? "vipExecute" : string.Empty;

        StringBuilder param = new StringBuilder();
        param.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", target.curHP, target.curDP, target.rageGauge, strImmediately, strVipExecute);

        ReplayManager.instance.AddEventListener(target, ACTION_TYPE.WAKE_UP, param.ToString());
    }

    /// <summary>
    /// The caller's parameter comes first, followed by HP, DP and rage.
    /// </summary>
    public void OnAttackListener(Character target, string param)
    {
        if (ReplayManager.available == false)
            return;

        StringBuilder newParam = new StringBuilder();
		newParam.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", param, target.curHP, target.curDP, target.rageGauge);

        ReplayManager.instance.AddEventListener(target, ACTION_TYPE.BEGIN_ATTACK, newParam.ToString());
    }

    /// <summary>
    /// All replay recording here ends up in this call, and nothing is recorded when the replay
    /// manager is unavailable.
    /// </summary>
    public void OnReplayListener(Character target, ACTION_TYPE action_type, string param = "")
    {
        if (ReplayManager.available == false)
            return;

        ReplayManager.instance.AddEventListener(target, action_type, param);
    }

    #endregion

    #region Event Function

    /// <summary>
    /// Ignored outside a round, when already paused, or while either boxer plays a megapunch
    /// without super armor. With no current mode nothing happens at all. Each mode shows its own
    /// popup, and the game pauses after the popup has been opened.
    /// </summary>
    public void OnPause()
    {
        if (rounding == false || paused == true)
            return;

        if ((player.isPlayingMegaPunch == true && player.isSuperArmor == false)
            || (enemy.isPlayingMegaPunch == true && enemy.isSuperArmor == false))
        {
            return;
        }

        bool pauseFlag = true;

        if (curGameMode != null)
        {
            switch(curGameMode.ModeId)
            {
                // 스킬연습
                case GameType.SkillTraining :
                // Confirming resumes, stops the sequence and leaves the mode; cancelling only
                // resumes.
                UIPopupUtil.ShowCommonPopup(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_SkillPracticeStop_Title"),
                                            Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_SkillPracticeStop_Desc"),
                                            true,
                                            () => 
                                            {
                                                Resume();
                                                MonoSingleton<SequenceManager>.instance.Stop();
                                                DismissMode();
                                            }, 
                                            () =>
                                            {
                                                Resume();
                                            });
                    break;
                
                 // 리벤지매치
                case GameType.RevengeFightMode :
                    OnGiveupPopup("Popup_RevengeMatchQuit_Title", "Popup_RevengeMatchQuit_Message");
                    break;
                
                case GameType.RankerMatchFightMode :
                    OnGiveupPopup("Popup_RankerMatchQuit_Title", "Popup_RankerMatchQuit_Message");
                    break;
                    
                case GameType.LeagueFight :
                    OnGiveupPopup("Popup_ChampionLeagueQuit_Title", "Popup_ChampionLeagueQuit_Message");
                    break;

                // 아케이드    
                case GameType.ArcadeFightMode :
                    OnGiveupPopup("Popup_Quit_Title", "Popup_Quit_Message");
                    break;

                // 장비착용 튜토리얼
                case GameType.TutorialFightMode :

                    // Outside the intro tutorial this mode shows no popup and pauseFlag keeps the
                    // game from pausing.
                    if (IntroTutorialManager.instance.use == true)
                    {
                        UIPopupUtil.ShowCommonPopup(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_Quit_Title"),
                                                    Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_Quit_DesToTutorial"),
                                                    true,
                                                    () =>
                                                    {
                                                        Resume();
                                                    });
                    }
                    else
                    {
                        pauseFlag = false;
                    }   
                    
                    break;

                // 리플
                case GameType.ReplayFightMode :
                    OnPauseReplayPopup("Popup_ReplayStop_Title", "Popup_ReplayStop_Desc");
                    break;
                
                // Event
                case GameType.EventFightMode :
                    OnGiveupPopup("Popup_EventQuit_Title", "Popup_EventQuit_Message");
                    break;

                // 스타매치
                case GameType.PromoterMatchFightMode :
                    OnGiveupPopup("Popup_PromoterMatchQuit_Title", "Popup_PromoterMatchQuit_Message");
                    break;

                // 기본
                default :
                    OnGiveupPopup("Popup_Quit_Title", "Popup_Quit_Message");
                    break;
            }
            
            if (pauseFlag == true)
                Pause();
        }
    }


    /// <summary>
    /// The give-up button forfeits the match through ForceForgiveGame, and the other button
    /// resumes.
    /// </summary>
    private void OnGiveupPopup(string title_id, string desc_id)
    {
        UIPopupUtil.ShowPausedPopup(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_Quit_Button_Giveup"),
                                   ForceForgiveGame,
                                   Resume);
    }


    /// <summary>
    /// The quit button ends the replay and steps back one scene; the other button resumes.
    /// </summary>
    private void OnPauseReplayPopup(string title_id, string desc_id)
    {
        UIPopupUtil.ShowPausedPopup(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_Quit_Button_Quit"),
                                    () => { ForceQuitReplay(); sceneManager.Back(); },
                                    Resume);
    }

    /// <summary>
    /// Any player input takes control back from auto mode.
    /// </summary>
    public static void OnPlayerInput()
    {
        if (GameManager.autoMode == true)
        {
            MonoSingleton<GameManager>.instance.SetAutoMode(false);
        }
    }

    public static void OnPlayerCommand(Character target, CommandID command)
    {
        // 플레이어 명령만 보낸다. (AI명령은 뺀다.)
        if (IsPlayer(target) == false) return;
        
        // Player commands are dropped while a megapunch hit is in progress.
        if (MonoSingleton<GameManager>.instance.isMegaPunchHit) return;

        if (MonoSingleton<SequenceManager>.available == true)
        {
            MonoSingleton<SequenceManager>.instance.OnPlayerCommand(command);
        }
    }

    public void OnIntroGesturePC()
    {
        player.Gesture();
    }

    public void OnIntroGestureNPC()
    {
        if (MonoSingleton<Npc>.available == false)
            return;

        MonoSingleton<Npc>.instance.PlayGestureAnim();
    }
    
    /// <summary>
    /// If the opponent is already blocking, Block is called again. For the player outside practice,
    /// a skill of a non-attack type shows a skill message, an attack-type skill shows nothing, and
    /// a plain attack shows its type message. Any other attack type writes an empty message.
    /// </summary>
    public static void OnAttackBegin(Character hitter)
    {
        Character boxer = GetOpponent(hitter);
        if (boxer.CheckState(BoxerState.Block) == true)
        {
            boxer.Block(CommandID.Block);
        }

        AiManager.OnAttackBegin(hitter);

        SoundManager.OnAttackBegin(hitter);

        if (IsPlayer(hitter) == true && practiceMode == false)
        {
            if (hitter.skillExecuteItemData != null)
            {
                if (hitter.skillExecuteItemData.Skill_Type != SkillType.Attack)
                {
                    UISystemMessage.instance.Write(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("InGameRound_FeedbackGuide_BlowTypeSkill",
                                                                            Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetSkillTypeName(hitter.skillExecuteItemData.Skill_Type),
                                                                            Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetSkillName(hitter.skillExecuteItemData.Skill_ID)), 1.0f);
                }
            }
            else
            {
                string writeString = string.Empty;

                switch (hitter.curAttack.type)
                {
                    case AttackType.Hook:
                        writeString = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("InGameRound_FeedbackGuide_Hook", Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_Hook_Name"));
                        break;

                    case AttackType.Jab:
                        writeString = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("InGameRound_FeedbackGuide_Jab", Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_Jab_Name"));
                        break;

                    case AttackType.Uppercut:
                        writeString = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("InGameRound_FeedbackGuide_Uppercut", Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Common_Uppercut_Name"));
                        break;
                }

                if (UISystemMessage.instance != null)
                    UISystemMessage.instance.Write(writeString, 1.0f);
            }
        }
    }

    /// <summary>
    /// Calls Block again for an opponent still blocking and then informs the AI.
    /// </summary>
    public static void OnAttackEnd(Character hitter)
    {
        Character boxer = GetOpponent(hitter);
        if (boxer.CheckState(BoxerState.Block) == true)
        {
            boxer.Block(CommandID.Block);
        }

        AiManager.OnAttackEnd(hitter);
    }

    /// <summary>
    /// The AI is told before the boxer, and the clinch attempt is recorded as "try".
    /// </summary>
    public static void OnClinchBegin(Character performer)
    {
        AiManager.OnClinchBegin(performer);

        performer.OnClinchBegin();

        MonoSingleton<GameManager>.instance.OnReplayListener(performer, ACTION_TYPE.IN_OUT_CLINCH_STATE, "try");
    }

    public static void OnClinchEnd(Character performer)
    {
        AiManager.OnClinchEnd(performer);

        performer.OnClinchEnd();

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnClinchEnd");

        MonoSingleton<GameManager>.instance.OnReplayListener(performer, ACTION_TYPE.IN_OUT_CLINCH_STATE, "end");
    }

    /// <summary>
    /// The clinch result is worked out against the performer's opponent.
    /// </summary>
    public static void OnClinchHit(Character performer)
    {
        Character target = GetOpponent(performer);

        MonoSingleton<GameManager>.instance.ProcClinchResult(performer, target);
    }

    /// <summary>
    /// Each boxer is told the sender started a megapunch, then the UI and the AI; the skill ID is
    /// recorded for replay.
    /// </summary>
    public void OnMegaPunchStart(Character sender, MegaPunchAttribute megapunch)
    {
        foreach (Character boxer in boxers)
        {
            boxer.OnMegaPunchStart(sender);
        }

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnMegaPunchStart", sender);

        AiManager.OnMegaPunchStart(sender, megapunch);

        OnReplayListener(sender, ACTION_TYPE.MEGAPUNCH_START, megapunch.skillId.ToString());
    }

    /// <summary>
    /// Clears the accumulated megapunch damage and the hitter, which ends isMegaPunchHit.
    /// </summary>
    public void OnMegaPunchEnd(Character sender, int megapunchID)
    {
        ResumeBoxers();

        foreach (Character boxer in boxers)
        {
            boxer.OnMegaPunchEnd(sender);
        }

        AiManager.OnMegaPunchEnd(sender);

        megapunchDamageDP = 0.0f;
        megapunchDamageHP = 0.0f;
        megapunchHitter = null;

        OnReplayListener(sender, ACTION_TYPE.MEGAPUNCH_END, megapunchID.ToString());
    }

    /// <summary>
    /// Unlike OnMegaPunchEnd, positions are restored and megapunchHitter is left as it is; the same
    /// MEGAPUNCH_END action is recorded.
    /// </summary>
    public void OnMegaPunchStop(Character sender, int megapunchID)
    {
        foreach (Character boxer in boxers)
        {
            boxer.OnMegaPunchStop(sender);
        }

        AiManager.OnMegaPunchStop(sender);

        RestorePositions();
        ResumeBoxers();

        OnReplayListener(sender, ACTION_TYPE.MEGAPUNCH_END, megapunchID.ToString());
    }

    public void OnMegaPunchHit(Character hitter)
    {
        AiManager.OnMegaPunchHit(hitter);
    }

    /// <summary>
    /// Saves positions and stops the camera from following; the round pauses only when pause is
    /// true.
    /// </summary>
    public void OnPreMegaPunchSeqStart(Character sender, bool pause = true)
    {
        BackupPositions();

        MonoSingleton<GameCamera>.instance.enabled = false;
        MonoSingleton<GameCamera>.instance.isFollowing = false;

        if (curGameMode is FightMode)
        {
            (curGameMode as FightMode).MegapunchEvent();
        }

        if (pause == true)
        {
            _roundSystem.Pause();
        }
    }

    /// <summary>
    /// Positions and camera come back in all cases. If a boxer is down, the boxers stay paused and
    /// the round does not resume, leaving the down flow in control.
    /// </summary>
    public void OnMegaPunchSeqEnd(Character sender, bool resume = true)
    {
        RestorePositions();

        MonoSingleton<GameCamera>.instance.enabled = true;
        MonoSingleton<GameCamera>.instance.isFollowing = true;
        MonoSingleton<GameCamera>.instance.Reset();

        if (isSomeoneDown == true)
            return;

        ResumeBoxers();

        if (resume == true)
        {
            _roundSystem.Resume();
            RoundResume();
        }
    }

    public void OnMegaPunchRestoreCamera()
    {
    }

    /// <summary>
    /// Applies the full megapunch damage with the down check turned on.
    /// </summary>
    public void OnMegaPunchDownCheck()
    {
        ProcMegaPunchDamage(1.0f, true);
    }

    /// <summary>
    /// Runs only when the target is also attacking with a megapunch and the earlier of the two hit
    /// times is still ahead. The rest of the sequence is stretched to land on that hit: a 3-second
    /// sequence with 1 second offset leaves 2 seconds, and a hit 0.5 seconds away gives a play
    /// speed of 4.
    /// </summary>
    public static void OnMegaPunchCloseHitCheck(Character hitter)
    {
        Character target = GetOpponent(hitter);
        if (target.isAttackingMegaPunch == false)
            return;

        float hitTime = Mathf.Min(hitter.hitBeginTime, target.hitBeginTime);
        if (hitTime < Time.time)
            return;

        string sequenceName = "BulletTime_CloseHit";
        float offsetTime = 1.0f;
        float remainDuration = MonoSingleton<SequenceManager>.instance.GetDuration(sequenceName) - offsetTime;
        float playSpeed = remainDuration / (hitTime - Time.time);

        MonoSingleton<SequenceManager>.instance.Play(sequenceName, hitter, target, offsetTime, playSpeed, PlayMode.StopSameLayer, null);
    }

    /// <summary>
    /// A null sender is ignored; the UI is told before the AI.
    /// </summary>
    public static void OnRage(Character sender)
    {
        if (sender == null)
            return;

        MonoSingleton<UIPanelManager>.instance.BroadcastToCurPanel("OnRage", sender);

        AiManager.OnRage(sender);
    }

    public static void OnRageEnd(Character sender)
    {
        if (sender == null)
            return;

        MonoSingleton<UIPanelManager>.instance.BroadcastToPanel("RoundPanel", "OnRageEnd", sender);

        AiManager.OnRageEnd(sender);
    }

    /// <summary>
    /// Ignored while a scene change is in progress; otherwise the first handler that accepts the
    /// back press ends the loop.
    /// </summary>
    public void OnBackButton()
    {
        if (sceneManager.isDone == false)
            return;

        for (int i = 0; i < backs.Count; i++)
        {
            if (backs[i].Back() == true)
                break;
        }
    }

    /// <summary>
    /// "PC" lights the player's rage effects and "NPC" the enemy's; any other string changes
    /// nothing.
    /// </summary>
    public void OnRoundFuryEffectOn(string param)
    {
        if (param.CompareTo("PC") == 0)
        {
            UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
            roundPanel.GetUISet(true).rageGaugeColorEffect.SetActive(true);
            roundPanel.GetUISet(true).rageGageInEffect.SetActive(true);
        }

        if (param.CompareTo("NPC") == 0)
        {
            UIRoundPanel roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;
            roundPanel.GetUISet(false).rageGaugeColorEffect.SetActive(true);
            roundPanel.GetUISet(false).rageGageInEffect.SetActive(true);
        }
    }

    #endregion

    #region Notification

    /// <summary>
    /// Losing focus schedules local notifications. Regaining focus cancels them and requests game
    /// data again when a memory cheat has been flagged.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {        
            RegisterNotifications();
        }
        else
        {
            UnregisterNotifications();

            if (Marlboro.Security.SecurityManager.Instance.IsDetectMemoryCheat == true)
                Marlboro.Security.SecurityManager.Instance.UpdateDownloadGameData();
        }
    }

    /// <summary>
    /// Going to the background schedules notifications, offers the pause popup through OnPause and
    /// unloads memory. Coming back cancels notifications, checks game status and idle time, and
    /// activates the Facebook SDK, initialising it first when needed.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            int sumTime = (int)Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ABUSE_TIME] + (int)Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ABUSE_LIMIT_TIME];
            
            RegisterNotifications();
            MonoSingleton<GameManager>.instance.OnPause();

            MemoryManager.UnloadAll(false);
        }
        else
        {
            UnregisterNotifications();
            
            CheckGameStatus();
            CheckAbuse();
            
            if(FB.IsInitialized == true)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate()
                {
                    FB.ActivateApp();

                }, null);
            }
        }
    }

    void OnApplicationQuit()
    {
        RegisterNotifications();
    }

    /// <summary>
    /// The first check runs at once and then every 60 seconds for as long as this object lives.
    /// </summary>
    IEnumerator OnDetectMemoryCheat()
    {
        WaitForSeconds delay = new WaitForSeconds(DETECT_MEMORY_CHEAT_TIME);

        while (true)
        {
            if (Marlboro.Security.SecurityManager.Instance.IsDetectMemoryCheat == true)
                Marlboro.Security.SecurityManager.Instance.UpdateDownloadGameData();

            yield return delay;
        }
    }

    /// <summary>
    /// Runs only when the UDW setting is on, and never while a request is already pending.
    /// </summary>
    void CheckGameStatus()
    {
        if( Settings<Configuration>.Instance.UDW == false ||
            requestGameStatus == true )
        {
            return;
        }

        requestGameStatus = true;

        NorveVanClient.instance.RequestGameStatus(OnRequestGameStatusSuccess, OnRequestGameStatusFailed);
    }

    /// <summary>
    /// Code "0" needs nothing; "1" shows a maintenance error and "2" a version error. Any other
    /// code is treated as a failure.
    /// </summary>
    void OnRequestGameStatusSuccess(GetGameStatusResult result)
    {
        requestGameStatus = false;

        switch (result.Code)
        {
            case "0": {
            }break;
            case "1": { // 점검
                string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("MAINTENANCE_TITLE");
                UIPopupUtil.ShowSystemError(title, result.GetMessage(), true);
            } break;
            case "2": { // 버전
                string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("MALDIVES_ACCOUNT_VERSION_CHECKER_NEED_PATCH_TITLE");
                UIPopupUtil.ShowSystemError(title, result.GetMessage(), true);
            } break;
            default: {
                OnRequestGameStatusFailed(result.GetMessage());
            } break;
        }
    }

    /// <summary>
    /// The message depends on reachability: no network gives the not-reachable text, otherwise a
    /// retry text is shown.
    /// </summary>
    void OnRequestGameStatusFailed(string error)
    {
        requestGameStatus = false;

        string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("NETWORK_ERROR_TITLE");
        string message = null;

        if( Application.internetReachability == NetworkReachability.NotReachable ) {
            message = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("NETWORK_ERROR_NOT_REACHABLE");
        }
        else {
            message = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("TC_LOADING_SERVICESTATUS_RETRY");
        }

        UIPopupUtil.ShowSystemError(title, message, true);
    }


    /// <summary>
    /// Minutes subtracted from the protect end time; with 0, the alarm is set for the end time
    /// itself.
    /// </summary>
    protected static readonly int SuperProtectEndAlarmTimeMinutes = 0;

    /// <summary>
    /// Nothing is scheduled in the editor or when notifications are not allowed.
    /// </summary>
    private void RegisterNotifications()
    {
        if (Application.isEditor)
        {
            return;
        }

        if(NotificationHelper.allow == false)
        {
            return;
        }

        RegisterSkillTrainingNotification();
        RegisterTimeboxNotification();
        RegisterProtectNotification();
    }

    private void RegisterMergedNotificationStyle()
    {
        MaldivesNotification.Instance.RegisterMergedNotificationStyle(
            Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Push_GroupMessage_Title"),
            Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Push_GroupMessage"));
    }

    private void UnregisterNotifications()
    {
        NotificationHelper.UnregisterAll();
    }

    /// <summary>
    /// Picks the earliest end time among working coaches, skipping expired ones. With ends at 10:00
    /// and 09:30 both unexpired it picks 09:30; on a tie the first in the list is kept. UTC is
    /// turned into local time.
    /// </summary>
    private void RegisterSkillTrainingNotification()
    {
        if (MonoSingleton<TrainingManager>.available == false ||
            NotificationHelper.CheckAllow(NotificationTypes.SkillTrainingNotification) == false)
        {
            return;
        }

        List<CoachStatus> list = MonoSingleton<TrainingManager>.instance.GetWorkingList();
        if (list == null || list.Count == 0)
        {
            return;
        }

        CoachStatus soonTimer = null;

        for (int i = 0; i < list.Count; ++i)
        {
            CoachStatus status = list[i];

            if (MaldivesBase<MaldivesEvent>.Instance.IsExpired(status.useEndTime))
            {
                continue;
            }

            if (soonTimer != null && soonTimer.useEndTime <= status.useEndTime)
            {
                continue;
            }

            soonTimer = status;
        }

        if (soonTimer == null)
        {
            return;
        }

        DateTime dateTime = CommonUtil.GetLocalTimeFromUtc(soonTimer.useEndTime);
        NotificationHelper.RegisterSkillTrainingAlarm(dateTime);
    }

    /// <summary>
    /// Takes the first slot in list order that is in use and not expired, which is not necessarily
    /// the one ending soonest.
    /// </summary>
    private void RegisterTimeboxNotification()
    {   
        Marlboro.UserData.PlayerTimeBox model = TimeBoxService.TimeBoxData;

        if (model == null || 
            NotificationHelper.CheckAllow(NotificationTypes.TimeBoxNotification) == false)
        {
            return;
        }

        List<Marlboro.UserData.PlayerTimeBox.TimeBoxData> list = model.GetTimeBoxList();
        if (list == null || list.Count == 0)
        {
            return;
        }

        Marlboro.UserData.PlayerTimeBox.TimeBoxData soonTimer = list.Find(box => { return box.CheckState(Marlboro.Box.TimeBoxSlotState.Using) && !MaldivesBase<MaldivesEvent>.Instance.IsExpired(box.box_time) ; });
        if (soonTimer == null)
        {
            return;
        }
        
        DateTime dateTime = CommonUtil.GetLocalTimeFromUtc(soonTimer.box_time);
        NotificationHelper.RegisterTimeboxOpenAlarm(dateTime);
    }

    /// <summary>
    /// Schedules an alarm only while super protection is active, at its end time less
    /// SuperProtectEndAlarmTimeMinutes.
    /// </summary>
    private void RegisterProtectNotification()
    {
        if (MonoSingleton<PCDataManager>.available == false || 
            NotificationHelper.CheckAllow(NotificationTypes.ProtectEndNotification) == false)
        {
            return;
        }

        if (MonoSingleton<PCDataManager>.instance.IsSuperProtect == false)
        {
            return;
        }

        DateTime dateTime = CommonUtil.GetLocalTimeFromUtc(MonoSingleton<PCDataManager>.instance.SuperProtectTime) - new TimeSpan(0, SuperProtectEndAlarmTimeMinutes, 0);
        NotificationHelper.RegisterSuperProtectAlarm(dateTime);
    }

    #endregion

    #region Execute CombatSystem Code

    /// <summary>
    /// A Miss plays the evade handling. A Clinch counts the target's attack as failed when it was
    /// caught at the begin phase, then starts the clinch. Any other result type only reaches the
    /// boxers' OnAttackResult and the skill reset that follow.
    /// </summary>
    private void ProcClinchResult(Character performer, Character target)
    {
        AttackResult result = GameLogicFunc.CalcClinchResult(performer, target);

		switch (result.type)
		{
		case AttackResultType.Miss:
			ProcClinchMiss(result, performer);
            
            OnReplayListener(performer, ACTION_TYPE.IN_OUT_CLINCH_STATE, "miss");
			break;
		case AttackResultType.Clinch:
            if (target.CheckState(BoxerState.Attack) == true &&
                target.attackState == AttackState.Begin &&
                target.curAttack != null)
            {
                switch (target.curAttack.type)
                {
                    case AttackType.Jab: target.gameResultAttribute.jabFailuresCount++; break;
                    case AttackType.Hook: target.gameResultAttribute.hookFailuresCount++; break;
                    case AttackType.Uppercut: target.gameResultAttribute.uppercutFailuresCount++; break;
                }
            }

			StartClinch(performer, target);

            if (IsPlayer(performer))
            {
                player.gameResultAttribute.ClinchCount++;
            }
            else
            {
                enemy.gameResultAttribute.ClinchCount++;
            }
            
            OnReplayListener(performer, ACTION_TYPE.IN_OUT_CLINCH_STATE, "hit");
			break;
		}

        performer.OnAttackResult(result);
		target.OnAttackResult(result);

        ResetAttackResult(performer, target);
    }

    /// <summary>
    /// The evade is credited only while a round is running, and the on-screen guide appears only
    /// for the player outside practice.
    /// </summary>
    private void ProcClinchMiss(AttackResult result, Character performer)
    {
        if (MonoSingleton<SequenceManager>.available == true) MonoSingleton<SequenceManager>.instance.PlayToClinchMiss(result);

		if (rounding == true)
		{
			result.target.isSuccessEvade = true;
            result.target.gameResultAttribute.clinchEvade.evade_success++;

      		if (IsPlayer(result.target) == true && practiceMode == false)
			{
                UISystemMessage.instance.Write(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("InGameRound_FeedbackGuide_Atknow"), 1.0f);
			}
		}

		performer.ClinchMiss();

        SoundManager.OnEvade(result.target);
    }

    /// <summary>
    /// The performer clinches and the target is clinched; the target's evade failure count goes up.
    /// </summary>
    private void StartClinch(Character performer, Character target)
    {
		performer.Clinching(true);
		target.Clinching(false);
		
        target.gameResultAttribute.clinchEvade.evade_fail++;

        AiManager.OnClinch(performer);
    }


    /// <summary>
    /// 게임룰에 의거하여 공격을 계산하고 결과를 만듭니다.
    /// </summary>
    public void ProcAttackResult(Character hitter)
    {
        Character target = GetOpponent(hitter);

        // Damage is applied before down prevention so that practice can undo a down after it is
        // known. Type handling and the replay record then see the final result before the boxers
        // and the AI are told.
        AttackResult result = GameLogicFunc.CalcAttackResult(hitter, target);

        int deltaDP = 0;

        ProcDamage(result, out deltaDP);
        ProcDownPrevention(ref result, target);
        ProcAttackType(result);

        OnResultListener(hitter, target, result);

        // Megapunch results and hits during megapunch handling skip the normal down path, because
        // ProcMegaPunchDamage handles those downs itself.
        bool disableSomeoneDown = (result.type == AttackResultType.MegaPunch || MegaPunchHandler.isProcessingHit);

        foreach (Character boxer in boxers)
        {
            boxer.OnAttackResult(result);
        }

        AiManager.OnAttackResult(result);

        if (disableSomeoneDown == false)
        {
            if (isSomeoneDown == true)
            {
                downPlayer.Down();
                OnHitDown();

                OnDownListener(downPlayer, -1);
            }

            // The damage label appears only when the displayed damage is above zero and the round
            // panel is found.
            int showDamageHP = GameLogicFunc.Damage.CalcDisplayDamage(target.curDP, result.damageDP);

            if (showDamageHP > 0)
            {
                var roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;

                if (roundPanel != null)
                {
                    roundPanel.ShowDamageLabel(IsPlayer(target), showDamageHP, result.isCritical, result.ActiveSkill);
                }
            }
        }

        if (MonoSingleton<EventDelegateManager>.instance.Contains(EventExecuteID.ChangeAttackResult) == true)
            MonoSingleton<EventDelegateManager>.instance.Execute<IChangeAttackResultEvent>(EventExecuteID.ChangeAttackResult, null, (x,y) => { x.OnChangeAttackResult(IsPlayer(hitter)); });

        // Every result is kept in the match history, including misses and blocks.
        attackHistory.Add(result);

        // When the player is the target, the active mission processes the whole result; otherwise
        // it only records the attack type.
        if (IsPlayer(target) == true && MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
            MonoSingleton<SuperrichMissionManager>.instance.ProcessAttackResult(result);
        else if (MonoSingleton<SuperrichMissionManager>.instance.isMissionActive)
        {
            // 명령(헤드,미들,바디)은 0~2, Result는 -1
            if (result.type == AttackResultType.MegaPunch)
                MonoSingleton<SuperrichMissionManager>.instance.UpdateLastAttackType(-1);
            else
                MonoSingleton<SuperrichMissionManager>.instance.UpdateLastAttackType((int)hitter.curAttack.type - 1);
        }
    }
    
    /// <summary>
    /// The type-specific handling always runs; first-hit, groggy and attack statistics are gathered
    /// only while a round is running.
    /// </summary>
    private void ProcAttackType(AttackResult attackResult)
    {
        switch (attackResult.type)
        {
            case AttackResultType.Miss:
                ProcAttackEvade(attackResult);
                break;

            case AttackResultType.Block:
            case AttackResultType.PerfectBlock:
                ProcAttackBlock(attackResult);
                break;

            case AttackResultType.BlockBreak:
                ProcGuardBreak(attackResult);
                break;

            case AttackResultType.Hit:
            case AttackResultType.Damaged:
                ProcAttackHit(attackResult);
                break;

            case AttackResultType.MegaPunch:
                ProcMegaPunchHit(attackResult);
                break;
        }

        if (rounding == true)
        {
            ProcFirstHit(attackResult);

            ApplyGameResultGroggy(attackResult);
            ApplyGameResultAttack(attackResult);
        }
    }

    /// <summary>
    /// A block also resets the target's combo count.
    /// </summary>
    protected void ProcAttackBlock(AttackResult result)
    {
        if (MonoSingleton<SequenceManager>.available == true) MonoSingleton<SequenceManager>.instance.Play(result);
		
		result.target.Blocking(result);
        result.target.gameResultAttribute.curComboCount = 0;
    }

    /// <summary>
    /// Evade credit and the player's guide message apply only during a round; the evade sound plays
    /// either way.
    /// </summary>
    private void ProcAttackEvade(AttackResult result)
    {
        if (MonoSingleton<SequenceManager>.available == true) MonoSingleton<SequenceManager>.instance.Play(result);

        if (rounding == true)
        {
            result.target.OnEvadeSuccess();

            if (IsPlayer(result.target) == true && practiceMode == false)
            {
                UISystemMessage.instance.Write(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("InGameRound_FeedbackGuide_Atknow"), 1.0f);

                // Guides for Tutorial
                if (TutorialManager.Use)
                {
                    TutorialManager.instance.GuideTutorialReset();
                }
            }
        }

        SoundManager.OnEvade(result.target);
    }

    /// <summary>
    /// The damage totals are cleared only on the first hit of a megapunch, so later hits add to
    /// them in ProcMegaPunchDamage.
    /// </summary>
    private void ProcMegaPunchHit(AttackResult result)
    {
        if (megapunchHitter == null)
        {
            megapunchDamageDP = 0.0f;
            megapunchDamageHP = 0.0f;
        }

        megapunchHitter = result.hitter;

        OnMegaPunchHit(result.hitter);
    }

    /// <summary>
    /// A result flagged isHit uses GetHit, any other uses GetDamage. During a round, a player combo
    /// of 2 or more shows the combo effect, and a player hit while evading to the wrong side gets
    /// the weaving failure guide. A counter effect wins over a critical one.
    /// </summary>
    private void ProcAttackHit(AttackResult result)
    {
		SpawnSkillEffect(result.hitter);
		
        if (MonoSingleton<SequenceManager>.available == true) MonoSingleton<SequenceManager>.instance.Play(result);

        if (result.isHit == true)
        {
            result.target.GetHit(result.hitter);
        }
        else
        {
            result.target.GetDamage(result.hitter);
        }

        if (rounding == true)
        {
            GameLogicFunc.CalcProcAttackHitResult(ref result);

            if (result.hitter.gameResultAttribute.curComboCount >= 2 && IsPlayer(result.hitter) == true && practiceMode == false)
            {
                MonoSingleton<UIPanelManager>.instance.ShowEffect("ComboHit", UIPanelManager.RoundPanelName);
            }

            if (IsPlayer(result.target) == true && 
                result.target.CheckPrevState(BoxerState.Evade) == true && 
                result.hitter.curAttack != null && 
                GameLogicFunc.CheckEvadeSide(result.hitter.curAttack.side, result.target.curSide) == false && 
                practiceMode == false)
            {
                // 엇박인 경우 
                UISystemMessage.instance.Write(Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("InGameRound_FeedbackGuide_WeavingFail"), 1.0f);

                // Guides for Tutorial
                if (TutorialManager.Use)
                {
                    TutorialManager.instance.GuideTutorialShow();
                }
            }
        }

        if (practiceMode == false && IsPlayer(result.hitter) == true)
        {
            if (result.isCounter == true)
            {
                MonoSingleton<UIPanelManager>.instance.ShowEffect("CounterHit", UIPanelManager.RoundPanelName);
            }
            else if (result.isCritical == true)
            {
                MonoSingleton<UIPanelManager>.instance.ShowEffect("CriticalHit", UIPanelManager.RoundPanelName);
            }
        }
    }

    /// <summary>
    /// The target's block is broken and the hitter is told before the sequence plays; the effect
    /// shown depends on which side lost its guard.
    /// </summary>
    private void ProcGuardBreak(AttackResult result)
    {
        result.target.BlockBroken();
        result.hitter.OnBreakBlocking();

        if (MonoSingleton<SequenceManager>.available == true) MonoSingleton<SequenceManager>.instance.Play(result);

        if (IsPlayer(result.target) == true)
        {
            MonoSingleton<UIPanelManager>.instance.ShowEffect("BlockBreak_PC", UIPanelManager.RoundPanelName);
        }
        else
        {
            MonoSingleton<UIPanelManager>.instance.ShowEffect("BlockBreak_NPC", UIPanelManager.RoundPanelName);
        }
    }

    /// <summary>
    /// Misses and megapunch results deal no damage here. deltaDP is the drop in displayed DP, so a
    /// displayed DP going from 40 to 25 gives 15.
    /// </summary>
    private void ProcDamage(AttackResult result, out int deltaDP)
    {
        if (result.type == AttackResultType.MegaPunch || result.type == AttackResultType.Miss)
        {
            deltaDP = 0;
            return;
        }

        int prevDisplayDP = result.target.displayDP;
        result.target.ProcDamage(result.damageHP, result.damageDP);

        deltaDP = prevDisplayDP - result.target.displayDP;

        SoundManager.OnProcDamage(result.target);

        ApplyGameResultDamage(result);
    }

    /// <summary>
    /// Does nothing without a megapunch hitter or its attribute. The hit downs the opponent when
    /// its DP is at or below the DP damage, for example DP 30 against damage 35. The down animation
    /// starts a frame later in MegaPunchDownWithDelay. Damage adds to the megapunch totals.
    /// </summary>
    public void ProcMegaPunchDamage(float damageRate = 1.0f, bool downCheck = true)
    {
        if (megapunchHitter == null)
            return;

        Character hitter = megapunchHitter;
        Character target = GetOpponent(hitter);

        BaseSkillItem megapunchSkill = hitter.skillSystem.megapunchSkill;
        MegaPunchAttribute megapunchAttribute = megapunchSkill != null ? AttackAttributeTable.instance.GetMegaPunchAttribute(megapunchSkill.Skill_ID) : null;
        
        if (megapunchAttribute == null)
            return;

        float damageHP = 0;
        float damageDP = 0;

        Character boxer = GetOpponent(hitter);
        
        GameLogicFunc.CalcAttackDamageMegaPunch(hitter, target, damageRate, megapunchAttribute, out damageHP, out damageDP);

        bool hitDown = false;

        if (downCheck == true)
        {
            hitDown = boxer.curDP <= damageDP;
        }

        AttackResult result = new AttackResult(hitter, boxer, AttackResultType.Hit, damageHP, damageDP, true, false, hitDown);

        int deltaDP = 0;

        ProcDamage(result, out deltaDP);

        hitter.lastAttackResult = result;

        OnMegaPunchListener(hitter, result);

        if (hitDown == true)
        {
            OnHitDown();

            OnDownListener(boxer, megapunchAttribute.skillId);

            StartCoroutine(MegaPunchDownWithDelay(boxer, megapunchAttribute));
        }

        int showDamageHP = GameLogicFunc.Damage.CalcDisplayDamage(target.curDP, damageDP);

        var roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;

        if (roundPanel != null)
        {
            roundPanel.ShowDamageLabel(IsPlayer(boxer), showDamageHP, true);
        }
        
        AiManager.OnAttackResult(result);

        boxer.CheckAttackResultToClinch(result);

        megapunchDamageDP += damageDP;
        megapunchDamageHP += damageHP;
    }

    /// <summary>
    /// Waits one frame so OnHitDown has run before the boxer plays the megapunch down.
    /// </summary>
    private IEnumerator MegaPunchDownWithDelay(Character target, MegaPunchAttribute megapunch)
    {
        yield return null;

        target.Down(megapunch);
    }

	/// <summary>
	/// Only acts when someone is down, and only in practice or, for the player, during the maximum
	/// level tutorial. The down is cancelled, HP and DP are raised to at least 1 (an HP of 0
	/// becomes 1), and health is then fully recovered.
	/// </summary>
	private void ProcDownPrevention(ref AttackResult result, Character target)
	{
		if (isSomeoneDown == false)
			return;
		
		bool practice = practiceMode || (CheckMaximumLvTutorial.available && CheckMaximumLvTutorial.instance.showMaximumLvTutorial && IsPlayer(target));
		
		if (practice)
		{
			result.isDown = false;

			target.curHP = (target.curHP > 0) ? target.curHP : 1;
			target.curDP = (target.curDP > 0) ? target.curDP : 1;
			target.FullUpHealthRecovery();
		}
	}

    /// <summary>
    /// The first attacker is the hitter of the first result in a round, whatever its type; the
    /// first hitter is the first whose attack hit or did damage. Once both are known the method
    /// returns early, so the initiative is worked out once per match, until ResetForMatch clears
    /// them.
    /// </summary>
    private void ProcFirstHit(AttackResult result)
    {
        if (firstAttacker != null && firstHitter != null)
            return;

        bool showEffect = false;

        if (firstAttacker == null)
            firstAttacker = result.hitter;

        if (firstHitter == null && 
            (result.isHit == true || result.isDamaged == true))
        {
            firstHitter = result.hitter;

            if (IsPlayer(result.hitter) == true && practiceMode == false)
            {
                showEffect = true;
            }
        }

        if (showEffect == true)
        {
            MonoSingleton<UIPanelManager>.instance.ShowEffect("FirstHit", UIPanelManager.RoundPanelName);
        }

        // Apply Ratio of Initiation.
        // If feint
        // firstAttacker != firstHitter gameResultAttribute.gainInitiative is actually hurtInitiative.
        if (firstAttacker != null && firstHitter != null)
        {
            player.gameResultAttribute.gainInitiative = player.CalcGainInitiative(firstAttacker, firstHitter);
            enemy.gameResultAttribute.gainInitiative = enemy.CalcGainInitiative(firstAttacker, firstHitter);
        }
    }

    /// <summary>
    /// Applies only when the target is groggy. Target: Groggy becomes Neutral and Weakness becomes
    /// Defeat. Hitter: Groggy becomes Weakness and Neutral becomes Defeat. Other scores stay as
    /// they are.
    /// </summary>
    private void ApplyGameResultGroggy(AttackResult result)
    {
        if (result.target.isGroggy == false)
            return;

        switch (result.target.gameResultAttribute.groggyScore)
        {
            case GroggyScore.Groggy:
                result.target.gameResultAttribute.groggyScore = GroggyScore.Neutral;
                break;

            case GroggyScore.Weakness:
                result.target.gameResultAttribute.groggyScore = GroggyScore.Defeat;
                break;
        }

        switch (result.hitter.gameResultAttribute.groggyScore)
        {
            case GroggyScore.Groggy:
                result.hitter.gameResultAttribute.groggyScore = GroggyScore.Weakness;
                break;

            case GroggyScore.Neutral:
                result.hitter.gameResultAttribute.groggyScore = GroggyScore.Defeat;
                break;
        }
    }

    /// <summary>
    /// Total damage counts every result, blocked ones included; the critical and general totals
    /// count only hits and damaged results.
    /// </summary>
    private void ApplyGameResultDamage(AttackResult result)
    {
        GameResultAttribute gameResult = result.target.gameResultAttribute;
        gameResult.totalDamageReceived += result.damageHP;

        if (result.isHit == false && result.isDamaged == false)
            return;

        if (result.isCritical == true)
        {
            gameResult.criticalAttackDamageReceived += result.damageHP;
        }
        else
        {
            gameResult.generalAttackDamageReceived += result.damageHP;
        }
    }

    /// <summary>
    /// For each attack type, a counter and a plain hit are counted apart, a critical adds on top of
    /// either, and any other outcome counts as a failure. A counter also marks the target's
    /// previous attack as failed.
    /// </summary>
    private void ApplyGameResultAttack(AttackResult result)
    {
        if (result.hitter.curAttack == null)
            return;

        var gameResult = result.hitter.gameResultAttribute;
        var isHit = result.isHit == true || result.isDamaged == true;

        switch (result.hitter.curAttack.type)
        {
            case AttackType.Jab:
                if (isHit)
                {
                    if (result.isCounter) gameResult.jabCounterCount++;
                    else gameResult.jabHitCount++;

                    if (result.isCritical) gameResult.jabCriticalCount++;
                }
                else
                {
                    gameResult.jabFailuresCount++;
                }
                
                break;

            case AttackType.Hook:
                if (isHit)
                {
                    if (result.isCounter) gameResult.hookCounterCount++;
                    else gameResult.hookHitCount++;

                    if (result.isCritical) gameResult.hookCriticalCount++;
                }
                else
                {
                    gameResult.hookFailuresCount++;
                }
                break;

            case AttackType.Uppercut:
                if (isHit)
                {
                    if (result.isCounter) gameResult.uppercutCounterCount++;
                    else gameResult.uppercutHitCount++;

                    if (result.isCritical) gameResult.uppercutCriticalCount++;
                }
                else
                {
                    gameResult.uppercutFailuresCount++;
                }
                break;
        }

        if (result.isCounter)
        {
            if (result.target.prevAttack != null)
            {
                var gameResultOfFail = result.target.gameResultAttribute;
                switch (result.target.prevAttack.type)
                {
                    case AttackType.Jab:
                        gameResultOfFail.jabFailuresCount++;
                        break;

                    case AttackType.Hook:
                        gameResultOfFail.hookFailuresCount++;
                        break;

                    case AttackType.Uppercut:
                        gameResultOfFail.uppercutFailuresCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 실체 공격을 하지 않고 결과만 강제로 만듭니다.
    /// </summary>
    public void FakeAttackResult(Character hitter, Character target, AttackResult result)
    {
        // Unlike ProcAttackResult, this skips down prevention, the replay result record, the
        // history and the mission updates, and its damage label carries no skill ability.
        int deltaDP = 0;

        ProcDamage(result, out deltaDP);

        ProcAttackType(result);

        foreach (Character boxer in boxers)
        {
            boxer.OnAttackResult(result);
        }

        AiManager.OnAttackResult(result);

        bool disableSomeoneDown = (result.type == AttackResultType.MegaPunch || MegaPunchHandler.isProcessingHit);

        if (disableSomeoneDown == false)
        {
            if (isSomeoneDown == true)
            {
                downPlayer.Down();
                OnHitDown();
            }

            int showDamageHP = GameLogicFunc.Damage.CalcDisplayDamage(target.curDP, result.damageDP);

            if (showDamageHP > 0)
            {
                var roundPanel = MonoSingleton<UIPanelManager>.instance.FindPanel("RoundPanel") as UIRoundPanel;

                if (roundPanel != null)
                {
                    roundPanel.ShowDamageLabel(IsPlayer(target), showDamageHP, result.isCritical, Evdebex.Skill.SkillAbilityType.NONE);
                }
            }
        }

        if (MonoSingleton<EventDelegateManager>.instance.Contains(EventExecuteID.ChangeAttackResult) == true)
            MonoSingleton<EventDelegateManager>.instance.Execute<IChangeAttackResultEvent>(EventExecuteID.ChangeAttackResult, null, (x,y) => { x.OnChangeAttackResult(IsPlayer(hitter)); });
    }

    /// <summary>
    /// Acts only for a hitter attacking with a megapunch whose super armor is off, and only when
    /// the replay manager holds an attack result for it.
    /// </summary>
    public void ProcReplayResult(Character hitter)
    {
        if (hitter == null) return;

        if (false == hitter.isAttackingMegaPunch || hitter.superArmorSkill.active) return;

        if (false == MonoSingleton<ReplayManager>.instance.IsAttackResult(hitter)) return;

        MonoSingleton<ReplayManager>.instance.HitAttackResult(hitter);
    }

    #endregion
}
