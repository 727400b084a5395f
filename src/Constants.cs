/*
 * Gathers the match, UI and economy tuning values into one scene singleton, `Constants`, built on
 * `MonoSingleton`. Part of the data is inspector-serialized fields, read through pass-through
 * properties. The rest is read live from the `ConstantTable` keyed by `ConstantsType`, cast from
 * its `double` values to `int` or `float` on every read. `Init` sets the default thumbnail texture
 * and then calls `CheckValues`, which reads a long list of table-backed properties and logs them,
 * so the constant table has to be loaded before `Init` runs. Stage names live in a serialized list
 * that is searched by stage type. The nested static classes `AttackSpeed` and `GroupMatch` cache
 * their table values on first read, while `DownRecovery` re-reads its values on every access.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Marlboro.MatchRound;
using UnityEngine;
using Marlboro.Constants;
using Marlboro.Xml;
using MaldivesUnity;
using Marlboro.GameCustomData;
using MaldivesUnity.Util;
using Marlboro.Security;

/// <summary>
/// A serializable pair of a message id and an integer percentage, so Unity can store arrays of it
/// in inspector data.
/// </summary>
[System.Serializable]
public struct LoadingPercentageData
{
	public string msgId;
	public int percentage;
}

/// <summary>
/// Holds two recovery rates per preset point. Because it is a serializable class, Unity serializes
/// it inline wherever it is used as a field or array element.
/// </summary>
[System.Serializable]
public class PlayerRecoveryPerPointData
{
    public float DpRate;
    public float HpRate;
    /// <summary>
    /// Sets both rates to zero explicitly. This matches the field defaults, so instances created in
    /// code and instances created fresh by the inspector both start at 0.
    /// </summary>
    public PlayerRecoveryPerPointData()
    {
        DpRate = 0.0f;
        HpRate = 0.0f;
    }
}


    
/// <summary>
/// A single component instance holds both the designer-tuned inspector values and accessors into
/// the shared constant table. Most members can be read from anywhere through the singleton, and the
/// nested static classes need no instance at all.
/// </summary>
public class Constants : MonoSingleton<Constants>
{
    /// <summary>
    /// Scene object assigned in the inspector. Nothing in this class reads it; it is held here only
    /// so other code can reach it through the singleton.
    /// </summary>
    public GameObject staminaWarning;

    /// <summary>
    /// Gameplay toggles edited in the inspector. `_EnableHitCancel` and `_ShakeOnBlocking` are also
    /// exposed through read/write properties further down, so runtime code can flip them without
    /// touching serialized data on disk.
    /// </summary>
    public bool _EnableHitCancel;
    public bool _ScreenNeverSleep = true;
    public bool _ShakeOnBlocking = true;

    /// <summary>
    /// Only `_ColoringOnRage` shows in the inspector. The start colour, end colour, duration and
    /// fadeout after it are public but hidden, so Unity still serializes them and keeps their
    /// stored values even though they cannot be edited there.
    /// </summary>
    public bool _ColoringOnRage;
    [HideInInspector]
    public Color _RageColorStart;
    [HideInInspector]
    public Color _RageColorEnd;
    [HideInInspector]
    public float _RageColorDuration;
    [HideInInspector]
    public float _RageColorFadeout;
    /// <summary>
    /// The super armor settings are all hidden from the inspector but still serialized as public
    /// fields. The multiplier defaults to 1, so it leaves the colours unchanged unless a stored
    /// value overrides it.
    /// </summary>
    [HideInInspector]
    public bool _SuperArmorColorEffect;
	[HideInInspector]
	public Color _SuperArmorColorStart;
    [HideInInspector]
	public Color _SuperArmorColorEnd;
    [HideInInspector]
	public float _SuperArmorColorDuration;
    [HideInInspector]
	public bool _SuperArmorColorRealTime;
    [HideInInspector]
	public float _SuperArmorColorFadeout;
    [HideInInspector]
	public float _SuperArmorColorMultiply = 1.0f;
    [HideInInspector]
    public bool _SuperArmorShake;
    [HideInInspector]
    public float _SuperArmorShakeDuration;
    [HideInInspector]
    public Vector3 _SuperArmorShakeRange;
    [HideInInspector]
    public bool _SuperArmorSpawnEffect;
    [HideInInspector]
    public string _SuperArmorSpawnPrefabName;

    /// <summary>
    /// Private evading settings are kept serialized through `SerializeField` but hidden.
    /// `_MoveOnEvading` has a read/write property, while direction and speed have get-only
    /// properties, so code outside this class cannot change them at runtime.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private bool _MoveOnEvading;
    [HideInInspector]
    [SerializeField]
    private float _MoveDirOnEvading;
    [HideInInspector]
    [SerializeField]
    private float _MoveSpeedOnEvading;

    /// <summary>
    /// One movement offset distance per punch type. The set of punches (jab, hook, uppercut)
    /// matches the cases handled by `GetBlockBreakRate`.
    /// </summary>
    public float _JabHitMoveOffsetDist;
    public float _HookHitMoveOffsetDist;
    public float _UpperHitMoveOffsetDist;

    /// <summary>
    /// Distance values that start with code defaults; any serialized value in the scene overrides
    /// them. The three boxer distances are hidden in the inspector but still readable and writable
    /// through `DistanceBoxers`, `DistanceBoxersMin` and `DistanceBoxersMax`.
    /// </summary>
    public float _DistanceClinchState = 35;
    [HideInInspector]
    public float _DistanceBoxers = 15;
    [HideInInspector]
    public float _DistanceBoxersMin = 200;
    [HideInInspector]
    public float _DistanceBoxersMax = 400;
    /// <summary>
    /// Clinch tuning: a trigger count, three time values in the same unit and an animation speed
    /// factor. All of them are mirrored by read/write properties in the Values region.
    /// </summary>
    public int _ClinchOnCount = 5;
    public float _ClinchOffTime = 3.0f;
    public float _ClinchDuration = 3.0f;
    public float _ClinchReducedTime = 0.2f;
    public float _ClinchAnimationSpeed = 5.0f;
    public bool _MoveRandomly = true;
    /// <summary>
    /// Settings for the player recovery presentation. Most of them are mirrored one-to-one by
    /// lower-camel-case properties further down, so changing a setter changes the live instance
    /// value, not the asset.
    /// </summary>
    public string recoveryPrefabName;
    public float _PlayerHpDeducationRatio;
    public string _PlayerRecoveryTargetNodeName;
    public Vector3 _PlayerRecoveryCameraOffset;
    public float _PlayerRecoveryCameraNear;
    public float _PlayerRecoveryBlurSize;
    public float _PlayerRecoveryBlurTime;
    public AnimationCurve _PlayerRecoveryBlurCurve;

    /// <summary>
    /// Scar tuning as two rates and one blend shape rate. These are plain fields with no property
    /// wrapper, so callers read them directly.
    /// </summary>
    public float _scar_hp_rate = 0.5f;
    public float _scar_damage_rate = 0.05f;
    public float _scar_blendShape_rate = 20.0f;

    /// <summary>
    /// Animation name lists assigned in the inspector. An unassigned list is whatever Unity
    /// serialized, so callers should not assume a minimum length.
    /// </summary>
    public string[] SuccessAnimationNames;
    public string[] FailAnimationNames;

    //기본 값.
    public int HideMissionKey = -2;
    /// <summary>
    /// Sentinel mission keys: the invalid unlock and next keys share -1, while the hide key uses -2
    /// so a hidden mission can be told apart from an invalid reference.
    /// </summary>
    public int InvalidMissionUnlockKey = -1;
    public int InvalidMissionNextKey = -1;

    /// <summary>
    /// Public serialized array that also sits behind the `recoveryPerPresets` property. Both expose
    /// the same array reference, so writing through either one replaces what the other returns.
    /// </summary>
    public PlayerRecoveryPerPointData[] _recoveryPerPresets;
    public PlayerRecoveryPerPointData[] recoveryPerPresets
    {
        get
        {
            return _recoveryPerPresets;
        }
        set
        {
            _recoveryPerPresets = value;
        }
    }

    public float _InGameLoadingTimeMin = 3.0f;    // 인게임 로딩 최소 시간
    /// <summary>
    /// Division factors for the medium and low quality settings, defaulting to 2 and 3. Nothing in
    /// this class applies them; they are only stored here.
    /// </summary>
    public float QualityMediumDivision = 2.0f;
    public float QualityLowDivision = 3.0f;

    /// <summary>
    /// Initialized inline so the field is never null before deserialization. The get-only
    /// `downAnimData` property returns this same object, so changes to its members are shared.
    /// </summary>
    public DownAnimData _DownAnimData = new DownAnimData();

	/// <summary>
	/// Recovery and knockdown timings. The player and clan values come in min/max pairs with
	/// matching defaults (2.45 and 3.95), each followed by a handler value, so a change to one side
	/// usually has to be mirrored on the other.
	/// </summary>
	public float _RecoveryActiveTime = 1;
	public float _hpDeducationActiveTime = 0.5f;
	public float _deductionRecoveryPointTime = 0.5f;
	public int _playerRecoveryMinCount = 1;
    public int _playerRecoveryMaxCount = 2;
    public float _playerInitDownRecoveryMinTime = 2.45f;
    public float _playerInitDownRecoveryMaxTime = 3.95f;
    public float _playerDownRecoveryTimeHandler = 0.75f;
    public float _clanInitDownRecoveryMinTime = 2.45f;
    public float _clanInitDownRecoveryMaxTime = 3.95f;
    public float _clanDownRecoveryTimeHandler = 0.75f;
    public int _clanDownRecoveryCount = 2;
    public float _clanExtraEvadeChance = 20;

    /// <summary>
    /// Inspector-assigned arrays used by loading screens and break-time idle animations; this class
    /// only stores them.
    /// </summary>
    public LoadingPanelInfo[] _loadingPanelInfos;

    public BreakTimeIdleAnim[] _BreakTimeIdleAnims;

    /// <summary>
    /// Each string id is paired with a count. The code here never combines them, so how the id and
    /// count relate is decided by the callers.
    /// </summary>
    public string _ProvokeStringId;
    public int _ProvokeStringCount;
    public string _BotGreetingStringId;
    public int _BotGreetingStringCount;

    public Color[] clanBackgroundColors;
    public Color[] clanDecoColors;

    /// <summary>
    /// Round timing defaults. `roundTime` further down is a separate, table-backed value, so these
    /// inspector values and the table can disagree.
    /// </summary>
    public float _PlayTimePerRound = 50;
    public float _BreakTime = 10.0f;
    public float _BreakTimePerRound = 10.0f;
    public int _DefaultBreakTimeSelected = 1;
    /// <summary>
    /// Time scale value meant for the game speed boost, defaulting to 1.5. It is stored here only;
    /// nothing in this class applies it to Unity's time scale.
    /// </summary>
    public float _gameSpeedBoostTimeScale = 1.5f;

    public float _EvadeSkipTime;

	/// <summary>
	/// `_RageTime` defaults to 5 while `_RageHp` has no default and so starts at 0 unless
	/// serialized. Both are wrapped by read/write properties.
	/// </summary>
	public float _RageTime = 5.0f;
	public float _RageHp;
	public float _openArcadeNpcTipGuide = 3.0f;

    /// <summary>
    /// Inspector-assigned directing assets for rage and super armor transitions; this class only
    /// holds the references.
    /// </summary>
    public DirectingData rageDirectingStart;
	public DirectingData rageDirectingEnd;
	public DirectingData rageDirectingStretchRound;
	public DirectingData superArmorDirectingStart;
    public DirectingData superArmorDirectingEnd;

    /// <summary>
    /// Sound configuration. `_SoundLowHp` is created inline so it exists before deserialization,
    /// and the other entries are sound names stored as strings.
    /// </summary>
    public SoundDataLowHp _SoundLowHp = new SoundDataLowHp();
	public string _SoundGroggyName;
	public string _SoundGroggyInName;
	public string _SoundGroggyOutName;
	public string _SoundRoundEnd;
	public string _SoundStartGame;
	public string _SoundSuperArmorHit;
    public string _SoundEnterLoading;
    public string _SoundPopupOpen;
    /// <summary>
    /// Three step chance entries, each defaulting to 50. Serialized data can change the array
    /// length, so readers should check `Length` before indexing.
    /// </summary>
    public int[] _SoundStepChances = new int[3] { 50, 50, 50 };

    public float _ExhibitionIdleDuration = 5.0f;

    public int _CommonticketID = 1000;

    public float _gameEventRefreshTime = 60.0f;
    /// <summary>
    /// The two replay speed arrays both hold five entries by default and are laid out in parallel.
    /// Keep them the same length when editing, because nothing here enforces it.
    /// </summary>
    public float[] _replayGameSpeed = new float[5] { 1, 1.2f, 1.4f, 0, 0.5f };
    public float[] _replayShowSpeed = new float[5] { 1, 1.5f, 2, 0, 0.5f };

    /// <summary>
    /// Forwards to `MaldivesLevelTable.Instance` on every read, so it reflects whatever that
    /// singleton currently holds instead of a copy taken at startup.
    /// </summary>
    public MaldivesLevelTable LevelTable
    {
        get
        {
            return MaldivesLevelTable.Instance;
        }
    }
    /// <summary>
    /// `defaultThumbnail` is passed to `TextureExtensions.SetDefaultTexture` during `Init`. If it
    /// is reassigned after `Init`, that call is not repeated.
    /// </summary>
    public Texture defaultThumbnail;
    public Texture ringirlThumbnail;

    /// <summary>
    /// Low HP threshold defaulting to 0.15. The small value suggests a fraction of max HP, but this
    /// class does not apply it.
    /// </summary>
    public float lowHpValue = 0.15f;

    public FsmTemplate commonToastFsmTemplate;

    public bool UseTestString;
    [HideInInspector]
    public float VIPExecuteHp;

    /// <summary>
    /// Vibration durations in seconds for the different hit and notification events.
    /// </summary>
    public float counterVibrateSeconds = 1.0f;
    public float downVibrateSeconds = 2.0f;
    public float skillCounterVibrateSeconds = 3.0f;
    public float skillDownVibrateSeconds = 4.0f;
    public float notificationVibrateSeconds = 1.0f;

    //Stage
    [HideInInspector]
    public List<ConstantStageData> _stageConstants = new List<ConstantStageData>();

    /// <summary>
    /// Plain defaults stored for other code. `ArcadeCharStartIndex` defaults to 1000, and the two
    /// interval values are used as second-based delays and refresh periods elsewhere.
    /// </summary>
    public int ArcadeCharStartIndex = 1000;
    public float blindMatchStartDelay = 1.0f;
    public float messageRefreshInterval = 60.0f;

    /// <summary>
    /// Sets the default texture first, then runs `CheckValues`. `CheckValues` reads many
    /// table-backed properties, so the constant table must already be loaded or those reads will
    /// run against an empty or missing table.
    /// </summary>
    public override void Init()
    {
        TextureExtensions.SetDefaultTexture(defaultThumbnail);
        CheckValues();
    }

    /// <summary>
    /// Left empty on purpose, so a reset keeps every inspector value and cached static value as it
    /// is.
    /// </summary>
    public override void OnReset()
    {
    }

    /// <summary>
    /// Maps a punch type to its block break damage rate from the constant table, narrowing `double`
    /// to `float`. Any attack type other than jab, hook or uppercut gets 0 without touching the
    /// table.
    /// </summary>
    public static float GetBlockBreakRate(AttackType type)
    {
        switch (type)
        {
            case AttackType.Jab:        return (float)Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BlockBreakDamageRateByJab];
            case AttackType.Hook:       return (float)Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BlockBreakDamageRateByHook];
            case AttackType.Uppercut:   return (float)Marlboro.Xml.BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.BlockBreakDamageRateByUppercut];
            default: return 0.0f;
        }
    }

    /// <summary>
    /// Guarded lookup that returns 0 when the table instance is null or the key is absent, instead
    /// of reading a missing entry. Note that the guard checks `Instance` but looks up presence in
    /// the static `Items`.
    /// </summary>
    public int ChocobarItemId
    {
        get
        {
            const ConstantsType RETURN_VALUE = ConstantsType.ChocoBarItemId;

            if(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(RETURN_VALUE))
            {
                return 0;
            }

            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(RETURN_VALUE);
        }
    }

    /// <summary>
    /// Same guard pattern as `ChocobarItemId`, with 0 as the "not configured" result. Callers
    /// should treat 0 as "no rage item" rather than as a real id.
    /// </summary>
    public int RageItemId
    {
        get
        {
            const ConstantsType RETURN_VALUE = ConstantsType.RageItemId;

            if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(RETURN_VALUE))
            {
                return 0;
            }

            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(RETURN_VALUE);
        }
    }

    /// <summary>
    /// Builds a UI resource path by substituting a folder name chosen by source type. For example,
    /// `PANEL` with `"Shop"` gives `"prefabs/ui/panel/Shop"`. A null item name or an unhandled type
    /// returns the literal `"ERROR"`, which callers can compare against. An empty name still builds
    /// a path ending in a slash.
    /// </summary>
    public string GetPrefabPath(eUISourceType type, string itemName)
    {
        if (itemName == null)
            return "ERROR";

        string retStr = "prefabs/ui/{0}/{1}";
        switch (type)
        {
            case eUISourceType.LISTITEM:
                retStr = string.Format(retStr, "listitems", itemName);
                break;
            case eUISourceType.PANEL:
                retStr = string.Format(retStr, "panel", itemName);
                break;
            case eUISourceType.POPUP:
                retStr = string.Format(retStr, "popups", itemName);
                break;
            case eUISourceType.TOAST:
                retStr = string.Format(retStr, "toasts", itemName);
                break;
            case eUISourceType.UIITEM:
                retStr = string.Format(retStr, "uiitems", itemName);
                break;
            default:
                retStr = "ERROR";
                break;
        }
        return retStr;
    }
    
    /// <summary>
    /// Builds an enum name from the NPC id, such as `TutorialNpc_Health_3` for id 3, parses it into
    /// a `ConstantsType` and reads that table entry. If the parsed value is not defined or not
    /// present in `Items`, the fallback of 1000 is returned. Any exception thrown by the parse or
    /// the lookup returns the same 1000, so a missing or misnamed constant never propagates an
    /// error to the caller.
    /// </summary>
    public float GetTutorialNpcMaxHp(int npcId)
    {
        try
        {
            string constValue = string.Format("TutorialNpc_Health_{0}", npcId);

            ConstantsType parsedType = EnumUtil<ConstantsType>.Instance.Parse(constValue);

            if (EnumUtil<ConstantsType>.Instance.IsDefined(parsedType)
                    && BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(parsedType))
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[parsedType];
            }
        }
        catch(Exception)
        {
            return 1000.0f;
        }

        return 1000.0f;
    }

    /// <summary>
    /// Returns -1 when `Items` is null or the key is absent, a different sentinel from the 0 used
    /// by the item id getters. The value is truncated from `double` to `int`, so 7.9 becomes 7.
    /// </summary>
    public int GetFriendPointRewardGachaPeriod()
    {
        const ConstantsType CONSTANTTYPE_VALUE = ConstantsType.FriendPoint_RewardGachaPeriod;

        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(CONSTANTTYPE_VALUE))
        {
            return -1;
        }

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[CONSTANTTYPE_VALUE];
    }

    /// <summary>
    /// The social limit getters share one pattern: -1 means "not configured", otherwise the table
    /// `double` is truncated to `int`. Callers that treat the result as a limit must handle -1
    /// before comparing counts against it.
    /// </summary>
    public int GetSocialFriendsLimit()
    {
        const ConstantsType CONST_VALUE = ConstantsType.Social_Friends_Limit;

        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(CONST_VALUE))
        {
            return -1;
        }

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[CONST_VALUE];
    }

    public int GetSocialGiftSendLimit()
    {
        const ConstantsType CONST_VALUE = ConstantsType.Social_Gift_Send_Limit;

        if(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(CONST_VALUE))
        {
            return -1;
        }

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[CONST_VALUE];
    }

    public int GetSocialMatchLimit()
    {
        const ConstantsType CONST_VALUE = ConstantsType.Social_Match_Limit;

        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(CONST_VALUE))
        {
            return -1;
        }

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[CONST_VALUE];
    }

    public int GetSocialBreakUpLimit()
    {
        const ConstantsType CONST_VALUE = ConstantsType.Social_Friends_Breakup_Limit;

        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(CONST_VALUE))
        {
            return -1;
        }

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[CONST_VALUE];
    }

    public int GetSocialFacebookListCount()
    {
        const ConstantsType CONST_VALUE = ConstantsType.Social_Friends_Query_Facebook_List_Count;

        if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items == null || !BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items.ContainsKey(CONST_VALUE))
        {
            return -1;
        }

        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[CONST_VALUE];
    }

    /// <summary>
    /// The DMG option reads the jab max value key, and speed and stamina read their own keys. No
    /// presence check is made here, so the table must hold each key. Option types outside these
    /// three return 1.
    /// </summary>
    public int GetCostumeOptionMaxValue(UICostumeOptionGauge.CostumeOptionType optionType)
    {
        switch (optionType)
        {
            case UICostumeOptionGauge.CostumeOptionType.DMG:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ShopCostumeOption_MaxValue_Jab];
            case UICostumeOptionGauge.CostumeOptionType.Speed:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ShopCostumeOption_MaxValue_Speed];
            case UICostumeOptionGauge.CostumeOptionType.Stamina:
                return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ShopCostumeOption_MaxValue_Stamina];
        }
        return 1;
    }

    /// <summary>
    /// Reads the costume option level count directly from `Items` with no presence check,
    /// truncating to `int`.
    /// </summary>
    public int GetCostumeOptionLevelCount()
    {
        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ShopCostumeOption_MaxCount];
    }

    /// <summary>
    /// Computes the default max level plus a per-rarity step for each rarity above 1. For example,
    /// with a default of 10 and a step of 5, rarity 3 gives 10 + 5 × 2 = 20. Rarity 1 gives the
    /// default, and rarity 0 or lower subtracts the step. Each term is truncated to `int` before
    /// the arithmetic.
    /// </summary>
    public int GetGearMaxLevel(int rarity)
    {
        return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ShopGear_MaxLevel_Default]
            + (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.ShopGear_MaxLevel_PerRarity] * (rarity - 1);
    }

    #region [ Values ]
    /// <summary>
    /// Thin wrappers over the serialized fields. Setting them changes only the live component, not
    /// the scene or prefab data.
    /// </summary>
    public bool EnableHitCancel
    {
        get { return _EnableHitCancel; }
        set { _EnableHitCancel = value; }
    }
    public bool ShakeOnBlocking
    {
        get { return _ShakeOnBlocking; }
        set { _ShakeOnBlocking = value; }
    }
    public bool coloringOnRage
    {
        get { return _ColoringOnRage; }
        set { _ColoringOnRage = value; }
    }
    public float RecoveryActiveTime
    {
        get { return _RecoveryActiveTime; }
        set { _RecoveryActiveTime = value; }
    }
    public float DistanceBoxers
    {
        get { return _DistanceBoxers; }
        set { _DistanceBoxers = value; }
    }
    public float DistanceBoxersMin
    {
        get { return _DistanceBoxersMin; }
        set { _DistanceBoxersMin = value; }
    }
    public float DistanceBoxersMax
        {
        get { return _DistanceBoxersMax; }
        set { _DistanceBoxersMax = value; }
    }
    public float DistanceClinchState
    {
        get { return _DistanceClinchState; }
        set { _DistanceClinchState = value; }
    }
    public int ClinchOnCount
    {
        get { return _ClinchOnCount; }
        set { _ClinchOnCount = value; }
    }
    public float ClinchOffTime
    {
        get { return _ClinchOffTime; }
        set { _ClinchOffTime = value; }
    }
    public float ClinchDuration
    {
        get { return _ClinchDuration; }
        set { _ClinchDuration = value; }
    }
    public float ClinchReducedTime
    {
        get { return _ClinchReducedTime; }
        set { _ClinchReducedTime = value; }
    }
    public float ClinchAnimationSpeed
    {
        get { return _ClinchAnimationSpeed; }
        set { _ClinchAnimationSpeed = value; }
    }
    /// <summary>
    /// `moveOnEvading` can be set, but direction and speed are get-only, so at runtime they only
    /// come from serialized data.
    /// </summary>
    public bool moveOnEvading
    {
        get { return _MoveOnEvading; }
        set { _MoveOnEvading = value; }
    }
    public float moveDirOnEvading
    {
        get { return _MoveDirOnEvading; }
    }
    public float moveSpeedOnEvading
    {
        get { return _MoveSpeedOnEvading; }
    }
    public bool moveRandomly
    {
        get { return _MoveRandomly; }
        set { _MoveRandomly = value; }
    }
	public float HpDeducationActiveTime
	{
		get { return _hpDeducationActiveTime; }
		set { _hpDeducationActiveTime = value; }
	}
	/// <summary>
	/// Truncates the table value to `int` before returning it as `float`, so a stored 90.5 comes
	/// back as 90. Unlike the inspector round fields, this reads the constant table on every
	/// access.
	/// </summary>
	public float roundTime
	{
       get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Round_Time]; }
	}
    public float playTimePerRound
    {
        get { return _PlayTimePerRound; }
        set { _PlayTimePerRound = value; }
    }
    public float breakTime
    {
        get { return _BreakTime; }
        set { _BreakTime = value; }
    }
    public float breakTimePerRound
    {
        get { return _BreakTimePerRound; }
        set { _BreakTimePerRound = value; }
    }
    public int defaultBreakTimeSelected
    {
        get { return _DefaultBreakTimeSelected; }
        set { _DefaultBreakTimeSelected = value; }
    }
    /// <summary>
    /// Uses the table's `Get` method instead of the indexer and truncates to `int`. Like the other
    /// unguarded getters, it depends on the table being loaded.
    /// </summary>
    public int loseGuideDeleteLevel
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.Guide_DeleteLevelLimit); }
    }
    public int roundCount
    {
       get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Round_Count]; }
    }
    public float chocolateBarDPRecoveryRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ChocolateBar_DP_Recovery_Rate]; }
    }
    public float chocolateBarHPRecoveryRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ChocolateBar_HP_Recovery_Rate]; }
    }
    public float injuryRecoveryRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Injury_Recovery_Rate]; }
    }
    public float rageRecoveryValue
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Rage_Recovery_Value]; }
    }
    public float deductionRecoveryPointTime
    {
        get { return _deductionRecoveryPointTime; }
        set { _deductionRecoveryPointTime = value; }
    }
    public float playerHpDeducationRatio
    {
        get { return _PlayerHpDeducationRatio; }
        set { _PlayerHpDeducationRatio = value; }
    }
   
    /// <summary>
    /// AP costs and social match values read from the table with no presence check and truncated to
    /// `int`. Each read goes back to the table, so updates to the table show up immediately.
    /// </summary>
    public int ChallengMatchRequireAp
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Match_ChallengeAp]; }
    }
    public int RevengeMatchRequireAp
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Match_RevengeAp]; }
    }
    public int RankerMatchRequireAp
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Match_RankerAp]; }
    }
    public int SocialMatchRequireAp
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Match_SocialAp];}
    }

    public int SocialMatchTerm
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Match_SocialTerm]; }
    }

    public int SocialMatchFriendPointMaxValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Match_SocialFriendPointMax]; }
    }
    
    /// <summary>
    /// Pass-through properties for the player recovery presentation fields. The `AnimationCurve`
    /// getter returns the serialized curve object itself, so editing its keys changes the shared
    /// instance.
    /// </summary>
    public string playerRecoveryTargetNodeName
    {
		get { return _PlayerRecoveryTargetNodeName; }
        set { _PlayerRecoveryTargetNodeName = value; }
    }
    public Vector3 playerRecoveryCameraOffset
    {
        get { return _PlayerRecoveryCameraOffset; }
        set { _PlayerRecoveryCameraOffset = value; }
    }
    public float playerRecoveryCameraNear
    {
        get { return _PlayerRecoveryCameraNear; }
        set { _PlayerRecoveryCameraNear = value; }
    }
    public float playerRecoveryBlurSize
    {
        get { return _PlayerRecoveryBlurSize; }
        set { _PlayerRecoveryBlurSize = value; }
    }
    public float playerRecoveryBlurTime
    {
        get { return _PlayerRecoveryBlurTime; }
        set { _PlayerRecoveryBlurTime = value; }
    }
    public AnimationCurve playerRecoveryBlurCurve
    {
        get { return _PlayerRecoveryBlurCurve; }
        set { _PlayerRecoveryBlurCurve = value; }
    }
    public float rageTime
	{
		get { return _RageTime; }
		set { _RageTime = value; }
	}
	public float rageHp
	{
		get { return _RageHp; }
		set { _RageHp = value; }
	}
	/// <summary>
	/// Score and damage handler values, each read from its own table key and narrowed to `float` on
	/// every access. `CheckValues` logs these same properties at startup, so a key missing here
	/// also affects `Init`.
	/// </summary>
	public float damageToOtherCharacterHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DamageToOtherCharacterHandler]; }
	}
	public float counterAttackDamageHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CounterAttackDamageHandler]; }
	}
	public float comboAttackDamageHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboAttackDamageHandler]; }
	}
	public float winTimeHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WinTimeHandler]; }
	}
	public float playerRemainHPHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PlayerRemainHPHandler]; }
	}
	public float counterDamageManagementLevelHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CounterDamageManagementLevelHandler]; }
	}
	public float comboDamageManagementLevelHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboDamageManagementLevelHandler]; }
	}
	public float megaPunchHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MegaPunchHandler]; }
	}
	public float koProphecyHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.KOProphecyHandler]; }
	}
	public float gainInitiativeHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GainInitiativeHandler]; }
	}
	public float groggyScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GroggyScoreHandler]; }
	}
	public float criticalSuccessRateHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CriticalSuccessRateHandler]; }
	}
	public float evadeSkipTime
	{
		get { return _EvadeSkipTime; }
		set { _EvadeSkipTime = value; }
	}
	public float counterScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CounterScoreHandler]; }
	}
	public float comboScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboScoreHandler]; }
	}
	public float remainHPAdjustmentHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.RemainHPAdjustmentHandler]; }
	}
	public float comboDamageManagementLevelAdjustmentHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ComboDamageManagementLevelAdjustmentHandler]; }
	}
	public float criticalSuccessRateAdjustmentHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CriticalSuccessRateAdjustmentHandler]; }
	}
	public float gameResultScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.GameResultScoreHandler]; }
	}
    public float maxGameResultScore
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Max_GameResultScoreHandler]; }
    }
	public float offenseScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.OffenseScoreHandler]; }
	}
	public float defenseScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.DefenseScoreHandler]; }
	}
	public float entertainerScoreHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.EntertainerScoreHandler]; }
	}
	public float winTimeDecelerationHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WinTimeDecelerationHandler]; }
	}
	public float winTimeMinScoreGuaranteeHandler
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.WinTimeMinScoreGuaranteeHandler]; }
	}

    /// <summary>
    /// Reads `Items` directly instead of `Instance`, unlike its neighbours, with no presence check.
    /// </summary>
    public int gloveLimitBreakTerm
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.LimitBreak_Term]; }
    }

    /// <summary>
    /// Builds a new four-element array on every read, ordered SS, S, A, B. Writing into the
    /// returned array does not change the table, and looping over this property allocates once per
    /// read.
    /// </summary>
    public float[] gameResultScoreAdjustmentHandler
	{
        get
        {
            return new float[4]
            {
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ResultGradeHandler_SS],
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ResultGradeHandler_S],
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ResultGradeHandler_A],
                (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.ResultGradeHandler_B]
            };
        }
	}

    public float systemMessageLastExpireSecs
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SystemMessage_Expire]; }
    }
    
    public int stampEmphasisLine
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Stamp_EmphasisLine]; }
    }

    public int stampSpecialLine
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Stamp_SpecialLine]; }
    }

    /// <summary>
    /// Get-only access to the inline-created `_DownAnimData`. The object itself is shared, so
    /// callers can still change its members.
    /// </summary>
    public DownAnimData downAnimData
	{
		get { return _DownAnimData; }
    }
	#endregion

	/// <summary>
	/// Ranks 1 to 3 get their own icon name; every other rank, including 0 and negatives, falls
	/// back to `"rank1"`.
	/// </summary>
	public static string GetRankingIconName(int rank)
	{
		switch (rank)
		{
			case 1: return "rank1";
			case 2: return "rank2";
			case 3: return "rank3";
			default: return "rank1";
		}
    }

    /// <summary>
    /// Appends the grade number to a fixed icon prefix, so grade 4 gives
    /// `"TCH_LeagueGUI_ico_Emblem_4"`. No range check is made on the grade.
    /// </summary>
    public static string GetDivisionGradeIconName(int division_grade)
    {
        return string.Format("TCH_LeagueGUI_ico_Emblem_{0}", division_grade);
    }

	#region [ Max Min Status ]

	/// <summary>
	/// Status caps per stat and punch type, truncated to `int` from the table. Every one of them is
	/// logged by `CheckValues` during `Init`.
	/// </summary>
	public int maxPowerJab
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Power_Jab]; }
	}

	public int maxPowerHook
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Power_Hook]; }
	}

	public int maxPowerUppercut
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Power_Uppercut]; }
	}

	public int maxResistJab
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Resist_Jab]; }
	}

	public int maxResistHook
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Resist_Hook]; }
	}

	public int maxResistUppercut
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Resist_Uppercut]; }
	}

	public int maxCombinationJab
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Combination_Jab]; }
	}

	public int maxCombinationHook
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Combination_Hook]; }
	}

	public int maxCombinationUppercut
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Combination_Uppercut]; }
	}

	public int maxCriticalJab
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Critical_Jab]; }
	}

	public int maxCriticalHook
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Critical_Hook]; }
	}

	public int maxCriticalUppercut
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Critical_Uppercut]; }
	}

	public int maxSpeedJab
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Speed_Jab]; }
	}

	public int maxSpeedHook
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Speed_Hook]; }
	}

	public int maxSpeedUppercut
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Speed_Uppercut]; }
	}

    public int maxHealth
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Health]; }
	}

    public int maxRecovery
	{
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StatusMaxValue_Recovery]; }
	}

    /// <summary>
    /// Clinch rates read as `float` with no presence check. They belong to the same group as the
    /// status caps, but `CheckValues` does not log them.
    /// </summary>
    public float clinchSuccessBaseDpRecoverRate
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Clinch_SuccessBaseDpRecoverRate]; }
    }

    public float clinchButtonOccurConditionOneDamageRate
	{
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Clinch_ButtonOccur_Condition_One_Damage_Rate]; }
    }

	#endregion

    /// <summary>
    /// Static forwards to `GameCustomDataService` and `CommonUtil`, so week and time queries can go
    /// through `Constants` without an instance. Each read delegates again, so nothing is cached
    /// here.
    /// </summary>
    public static short CurWeekIdx
    {
        get
        {
            return GameCustomDataService.CurWeekIdx;
        }
    }

    public static DateTime NextWeekDateTime
    {
        get
        {
            return GameCustomDataService.NextWeekDateTime;
        }
    }

    public static DateTime NextClanWeekDataTime
    {
        get
        {
            return GameCustomDataService.NextClanWeekDateTime;
        }
    }

    public static DateTime UTCNow
    {
        get
        {
            return CommonUtil.UTCNow;
        }
    }

    /// <summary>
    /// Reads the AP charge term from the game custom table singleton, not from the constant table
    /// the other properties use.
    /// </summary>
    public TimeSpan ConditionChargeTerm
    {
        get
        {
            return BaseTable<int, GameCustomData, GameCustomContainer, GameCustomTable>.Instance.GetApChargeTerm();
        }
    }

    /// <summary>
    /// Reads the status caps and score handlers and writes them as one log message headed "Maldives
    /// Sync Values". Because each property reads the table, this also exercises each key once at
    /// startup. The last entry formats the array from `gameResultScoreAdjustmentHandler` as a
    /// single argument.
    /// </summary>
    public void CheckValues()
    {
        var sb = new StringBuilder();
        sb.Append("Maldives Sync Values\n");
        sb.Append(string.Format("{0}: {1}\n", "maxPowerJab", this.maxPowerJab));
        sb.Append(string.Format("{0}: {1}\n", "maxPowerHook", this.maxPowerHook));
        sb.Append(string.Format("{0}: {1}\n", "maxPowerUppercut", this.maxPowerUppercut));
        sb.Append(string.Format("{0}: {1}\n", "maxResistJab", this.maxResistJab));
        sb.Append(string.Format("{0}: {1}\n", "maxResistHook", this.maxResistHook));
        sb.Append(string.Format("{0}: {1}\n", "maxResistUppercut", this.maxResistUppercut));
        sb.Append(string.Format("{0}: {1}\n", "maxCombinationJab", this.maxCombinationJab));
        sb.Append(string.Format("{0}: {1}\n", "maxCombinationHook", this.maxCombinationHook));
        sb.Append(string.Format("{0}: {1}\n", "maxCombinationUppercut", this.maxCombinationUppercut));
        sb.Append(string.Format("{0}: {1}\n", "maxCriticalJab", this.maxCriticalJab));
        sb.Append(string.Format("{0}: {1}\n", "maxCriticalHook", this.maxCriticalHook));
        sb.Append(string.Format("{0}: {1}\n", "maxCriticalUppercut", this.maxCriticalUppercut));
        sb.Append(string.Format("{0}: {1}\n", "maxSpeedJab", this.maxSpeedJab));
        sb.Append(string.Format("{0}: {1}\n", "maxSpeedHook", this.maxSpeedHook));
        sb.Append(string.Format("{0}: {1}\n", "maxSpeedUppercut", this.maxSpeedUppercut));
        sb.Append(string.Format("{0}: {1}\n", "maxHealth", this.maxHealth));
        sb.Append(string.Format("{0}: {1}\n", "maxRecovery", this.maxRecovery));
        sb.Append(string.Format("{0}: {1}\n", "damageToOtherCharacterHandler", this.damageToOtherCharacterHandler));
        sb.Append(string.Format("{0}: {1}\n", "counterAttackDamageHandler", this.counterAttackDamageHandler));
        sb.Append(string.Format("{0}: {1}\n", "comboAttackDamageHandler", this.comboAttackDamageHandler));
        sb.Append(string.Format("{0}: {1}\n", "winTimeHandler", this.winTimeHandler));
        sb.Append(string.Format("{0}: {1}\n", "playerRemainHPHandler", this.playerRemainHPHandler));
        sb.Append(string.Format("{0}: {1}\n", "counterDamageManagementLevelHandler", this.counterDamageManagementLevelHandler));
        sb.Append(string.Format("{0}: {1}\n", "comboDamageManagementLevelHandler", this.comboDamageManagementLevelHandler));
        sb.Append(string.Format("{0}: {1}\n", "megaPunchHandler", this.megaPunchHandler));
        sb.Append(string.Format("{0}: {1}\n", "koProphecyHandler", this.koProphecyHandler));
        sb.Append(string.Format("{0}: {1}\n", "gainInitiativeHandler", this.gainInitiativeHandler));
        sb.Append(string.Format("{0}: {1}\n", "groggyScoreHandler", this.groggyScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "criticalSuccessRateHandler", this.criticalSuccessRateHandler));
        sb.Append(string.Format("{0}: {1}\n", "counterScoreHandler", this.counterScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "comboScoreHandler", this.comboScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "remainHPAdjustmentHandler", this.remainHPAdjustmentHandler));
        sb.Append(string.Format("{0}: {1}\n", "comboDamageManagementLevelAdjustmentHandler", this.comboDamageManagementLevelAdjustmentHandler));
        sb.Append(string.Format("{0}: {1}\n", "criticalSuccessRateAdjustmentHandler", this.criticalSuccessRateAdjustmentHandler));
        sb.Append(string.Format("{0}: {1}\n", "gameResultScoreHandler", this.gameResultScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "offenseScoreHandler", this.offenseScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "defenseScoreHandler", this.defenseScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "entertainerScoreHandler", this.entertainerScoreHandler));
        sb.Append(string.Format("{0}: {1}\n", "winTimeDecelerationHandler", this.winTimeDecelerationHandler));
        sb.Append(string.Format("{0}: {1}\n", "winTimeMinScoreGuaranteeHandler", this.winTimeMinScoreGuaranteeHandler));
        sb.Append(string.Format("{0}: {1}\n", "gameResultScoreAdjustmentHandler", this.gameResultScoreAdjustmentHandler));

        CommonUtil.Log(sb.ToString());
    }

    /// <summary>
    /// NPC style thresholds and AI play data base/multiplier pairs, read through `Get` and cast to
    /// `int` or `float` on each access.
    /// </summary>
    public int OnlineNpcBalanceStyleThreshold
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.OnlineNpc_BalanceStyle_Threshold); }
    }

    public int OnlineNpcHybridStyleThreshold
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.OnlineNpc_HybridStyle_Threshold); }
    }
    public float AiPlayDataAttackBase
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataSelf_DamageToOther_BaseValue); }
    }
    public float AiPlayDataAttackHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataSelf_DamageToOther_Multiplier); }
    }
    public float AiPlayDataEvadeChanceBase
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataSelf_EvadeChance_BaseValue); }
    }
    public float AiPlayDataEvadeChanceHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataSelf_EvadeChance_Multiplier); }
    }
    public float AiPlayDataFakeChanceBase
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataSelf_ClinchFakeChance_BaseValue); }
    }
    public float AiPlayDataFakeChanceHandler
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.AiPlayDataSelf_ClinchFakeChance_Multiplier); }
    }

    /// <summary>
    /// Truncates the reset count to `int` before converting it to text, so a stored 3.0 displays as
    /// `"3"` rather than `"3.0"`.
    /// </summary>
    public string ResetSkillPointString
    {
        get
        {
            return ((int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.ResetSkillPointCount)).ToString();
        }
    }

    /// <summary>
    /// Reads the same key as `ResetSkillPointString` but casts to `long`. Both truncate, so the two
    /// always agree for values within `int` range.
    /// </summary>
    public long ResetSkillPoint
    {
        get
        {
            return (long)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.ResetSkillPointCount);
        }
    }

	/// <summary>
	/// Upserts a stage entry: if an entry for the type exists, only its name is replaced; otherwise
	/// a new entry is appended to `_stageConstants`. Going only through this method keeps one entry
	/// per type. Entries added directly to the public serialized list can still create duplicates.
	/// </summary>
	public void SetStageConstant(eStageType _type, string _name)
	{
		ConstantStageData _constantStageData = GetStageConstant(_type);
		if (null == _constantStageData)
		{
			ConstantStageData data = new ConstantStageData();
            data.type = _type;
            data.name = _name;
            _stageConstants.Add(data);
		}
		else
		{
			_constantStageData.name = _name;
		}
	}

	/// <summary>
	/// Linear scan that returns the first entry whose type matches, or null. If duplicates exist,
	/// later entries for the same type are never returned.
	/// </summary>
	public ConstantStageData GetStageConstant(eStageType _type)
	{
		for (int i = 0; i < _stageConstants.Count; ++i)
		{
			if (_stageConstants[i].type == _type)
			{
				return _stageConstants[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Match, MatchBoss and PhotoMatch all resolve to the ChampionLeague stage; every other mode
	/// uses the Default stage. If no entry is registered for the chosen stage type, an empty string
	/// is returned instead of null.
	/// </summary>
	public string GetStageName(eModeType _type)
    {
		ConstantStageData _data = null;
        switch (_type)
        {
            case eModeType.Match://캠페인 모드 인때
			case eModeType.MatchBoss://스튜디오의 보스 일때
			case eModeType.PhotoMatch://포토매치 일때
				_data = GetStageConstant(eStageType.ChampionLeague);
                break;
            default:
				_data = GetStageConstant(eStageType.Default);
                break;
        }

        if (null != _data)
        {
            return _data.name;
        }

		return string.Empty;
	}

	/// <summary>
	/// Direct lookup by stage type, returning an empty string when no entry exists, so callers can
	/// test with `string.IsNullOrEmpty`.
	/// </summary>
	public string GetStageName(eStageType _type)
	{
		ConstantStageData _data = GetStageConstant(_type);
		if (null != _data)
		{
			return _data.name;
		}

		return string.Empty;
	}

   
    /// <summary>
    /// Serializable element of the stage list, so stage type/name pairs can be set in the inspector
    /// as well as through `SetStageConstant`.
    /// </summary>
    [Serializable]
    public class ConstantStageData
    {
        public eStageType type;
        public string name;
    }

    #region Ranking Page
    /// <summary>
    /// Review prompt settings truncated to `int` from the table.
    /// </summary>
    public int ReviewConditionNpcId
    {
        get
        {
            int retValue = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Review_Condition_NpcId];

            return retValue;
        }
    }

    public int ReviewShowTerm
    {
        get
        {
            int retValue = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Review_ShowTerm];

            return retValue;
        }
    }

    /// <summary>
    /// Fixed key string returned on every read; keep it unchanged, or any value already saved under
    /// the old key will no longer be found.
    /// </summary>
    public string ReviewLocalPrefsKey
    {
        get
        {
            return "NEXT_SHOW_REVIEW";
        }
    }
    #endregion


    #region Adjustment for Global Variable of Judger

    /// <summary>
    /// Single judger adjustment value, narrowed to `float` on each read.
    /// </summary>
    public float staminaBurningActiveValue
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.StaminaBurning_ActiveValue]; }
    }

    #endregion

    #region [ Remote Data ]

    /// <summary>
    /// 슈퍼 리치 == 클럽하우스
    /// </summary>
    public float SUPERRICH_HOUSE_BUFF_HANDLER
    {
        // Each of the three buff handlers reads its own key on every access, narrowed to `float`.
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SuperRich_House_Buff_Handler]; }
    }

    /// <summary>
    /// 슈퍼 리치 == 클럽하우스
    /// </summary>
    public float SUPERRICH_VEHICLE_BUFF_HANDLER
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SuperRich_Vehicle_Buff_Handler]; }
    }

    /// <summary>
    /// 슈퍼 리치 == 클럽하우스
    /// </summary>
    public float SUPERRICH_STAFF_BUFF_HANDLER
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SuperRich_Staff_Buff_Handler]; }
    }

    /// <summary>
    /// Share reward amounts returned as `float`. The photo match share reward further down is
    /// returned as `int` instead.
    /// </summary>
    public float REWARD_FACEBOOK_SHARE_SUPERRICH
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.SuperRich_Reward_Facebook_Share]; }
    }

    public float REWARD_FACEBOOK_SHARE_CAMPAIGNBOSS
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CampaignBoss_Reward_Facebook_Share]; }
    }

    /// <summary>
    /// Vehicle time reduction and dummy ids, truncated to `int` from the table.
    /// </summary>
    public int SuperRich_Vehicle_ReduceTime
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Superrich_Vehicle_ReduceTime]; }
    }

    public int SuperRich_Dummy_House
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Superrich_Dummy_House]; }
    }

    public int SuperRich_Dummy_Vehicle
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Superrich_Dummy_Vehicle]; }
    }

    public int SuperRich_Dummy_Staff
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Superrich_Dummy_Staff]; }
    }

    /// <summary>
    /// Only SS, S and A have table keys; any other grade returns 0 without reading the table.
    /// </summary>
    public int GetMatchResultGradeValue(MatchResultGrade grade)
    {
        if (grade == MatchResultGrade.SS)
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MatchResult_Grade_SS];
        }
        else if (grade == MatchResultGrade.S)
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MatchResult_Grade_S];
        }
        else if (grade == MatchResultGrade.A)
        {
            return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MatchResult_Grade_A];
        }
        else
            return 0;
    }

    #endregion

    #region PhotoMatch
    /// <summary>
    /// Paint costs per corner and garment, truncated to `int` on each read with no presence check.
    /// </summary>
    public int PhotoMatchRedCornerTop
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_RedcornerPaintCost_Top]; }
    }

    public int PhotoMatchRedCornerBottom
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_RedcornerPaintCost_Bottom]; }
    }

    public int PhotoMatchRedCornerShoes
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_RedcornerPaintCost_Shoes]; }
    }

    public int PhotoMatchBlueCornerTop
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_BluecornerPaintCost_Top]; }
    }

    public int PhotoMatchBlueCornerBottom
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_BluecornerPaintCost_Bottom]; }
    }

    public int PhotoMatchBlueCornerShoes
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_BluecornerPaintCost_Shoes]; }
    }

    /// <summary>
    /// Photo match facial skin rates, hold time and damage buff returned as `float`; the AI
    /// handicap value below is truncated to `int`.
    /// </summary>
    public float FacialSkinRotateRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_FacialSkin_Rotate_Rate]; }
    }

    public float FacialSkinScaleRate
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_FacialSkin_Scale_Rate]; }
    }

    public float AutoAdjustHoldTime
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_AutoAdjustHoldTime]; }
    }

    public float PhotoMatchDmgBuff
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_DmgBuff]; }
    }

    public int PhotoMatchAiHandicapValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_AiHandicapValue]; }
    }
    /// <summary>
    /// Marked obsolete and always returns 0 without touching the table.
    /// </summary>
    [Obsolete("use achievement, instead")]
    public int PhotoMatchRewardNpcId
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Read as `int` from the table like the other photo match settings.
    /// </summary>
    public int Reward_Facebook_Share_PhotoMatch
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Reward_Facebook_Share_PhotoMatch]; }
    }

    public int PhotoMatchFirstRewardAchId
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.PhotoMatch_FirstReward_AchId]; }
    }

    #endregion

    #region StudioMatch
    /// <summary>
    /// Chat message maintain time truncated to `int`.
    /// </summary>
    public int LastChatMessageMaintainTime
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.LastChatMessageMaintainTime]; }
    }
    #endregion

    #region Brownie
    /// <summary>
    /// Costume ticket cap truncated to `int`.
    /// </summary>
    public int MaxCostumeTicket
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.MaxCostumeTicket]; }
    }

    #endregion

    #region Brownie Staff

    /// <summary>
    /// Staff values truncated to `int`. The three commission values cover hard, soft and
    /// advertisement commissions, and a separate cap limits the commission point total.
    /// </summary>
    public int StaffIncreaseDefenceEvasionValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_IncreaseDefenceEvasionValue]; }
    }

    public int StaffEnergyBarFreeValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_EnergyBarFreeValue]; }
    }

    public int StaffHyperBoostFreeValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_HyperBoostFreeValue]; }
    }

    public int StaffIncreaseTireEffect
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_IncreaseTireEffect]; }
    }

    public int StaffSponsorActiveEasyValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_SponsorActiveEasyValue]; }
    }

    public int Staff_CommissionValue_Hard
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_CommissionValue_Hard]; }
    }

    public int Staff_CommissionValue_Soft
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_CommissionValue_Soft]; }
    }

    public int Staff_CommissionValue_Ad
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_CommissionValue_Advertisement]; }
    }

    public int StaffCommissionPointMaxValue
    {
        get { return (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Staff_CommissionPointMaxValue]; }
    }

    #endregion
    #region [ LeagueMatching ]

    // 검색 딜레이 증가수치
    public float leagueSearchDelayDelta
    {
        // League search delay step and cap, returned as `float` on each read.
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Matching_LeagueDelayDelta]; }
    }
    // 최대 딜레이
    public float leagueSearchDelayMax
    {
        get { return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.Matching_LeagueDelayMax]; }
    }
    #endregion

    #region [ LeagueMatching ]

    /// <summary>
    /// Lazily caches each table value in a static nullable the first time it is read. Later reads
    /// return the cached value for the life of the process, so table updates after the first read
    /// are not seen. The first read needs the table to be loaded.
    /// </summary>
    public static class AttackSpeed
    {
        /// <summary>
        /// Cache slot; `HasValue` false means "not read yet". The value is stored as `ev_float` and
        /// converted back to `float` on each return.
        /// </summary>
        private static Nullable<ev_float> hitDelayPenalty;
        public static float HitDelayPenalty
        {
            get
            {
                // Reads and converts only once, which avoids repeated table lookups on a value
                // that is read per hit.
                if (!hitDelayPenalty.HasValue)
                {
                    hitDelayPenalty = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HitDelayPenalty);
                }
                return (float)hitDelayPenalty.Value;
            }
        }

        private static Nullable<ev_float> hitDelayMax;
        public static float HitDelayMax
        {
            get
            {
                if (!hitDelayMax.HasValue)
                {
                    hitDelayMax = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.HitDelayMax);
                }
                return (float)hitDelayMax.Value;
            }
        }

        private static Nullable<ev_float> combinationMax;
        public static float CombinationMax
        {
            get
            {
                if (!combinationMax.HasValue)
                {
                    combinationMax = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CombinationsHandler_Max);
                }
                return (float)combinationMax.Value;
            }
        }

        private static Nullable<ev_float> combinationMin;
        public static float CombinationMin
        {
            get
            {
                if (!combinationMin.HasValue)
                {
                    combinationMin = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CombinationsHandler_Min);
                }
                return (float)combinationMin.Value;
            }
        }

        private static Nullable<ev_float> combinationLevelHandler;
        public static float CombinationLevelHandler
        {
            get
            {
                if (!combinationLevelHandler.HasValue)
                {
                    combinationLevelHandler = (ev_float)(float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.CombinationLevelHandler);
                }
                return (float)combinationLevelHandler.Value;
            }
        }
    }
    #endregion

    #region [ GroupMatch ]
    /// <summary>
    /// Same first-read caching as `AttackSpeed`, but holding plain `int` and `TimeSpan` values.
    /// Counts and update terms are clamped to at least 0 as they are cached.
    /// </summary>
    public static class GroupMatch
    {
        private static Nullable<int> matchCountMax;
        public static int MatchCountMax
        {
            
            get
            {
                if (!matchCountMax.HasValue)
                {
                    // A negative table value is clamped to 0, so callers can use the maximum
                    // directly as a loop bound or limit.
                    matchCountMax = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.StudioChampionship_MatchCountMax));
                }
                return matchCountMax.Value;
            }
        }

        private static Nullable<int> rechargeCountMax;
        public static int RechargeCountMax
        {
            get
            {
                if (!rechargeCountMax.HasValue)
                {
                    rechargeCountMax = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.StudioChampionship_RechargeCountMax));
                }
                return rechargeCountMax.Value;
            }
        }

        /// <summary>
        /// Not clamped, unlike the counts, so a negative id in the table is passed through as is.
        /// </summary>
        private static Nullable<int> rechargeProductId;
        public static int RechargeProductId
        {
            get
            {
                if (!rechargeProductId.HasValue)
                {
                    rechargeProductId = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.StudioChampionship_RechargeProductId);
                }
                return rechargeProductId.Value;
            }
        }

        /// <summary>
        /// Converts a whole-second table value, clamped to at least 0, into a `TimeSpan`. For
        /// example, 300 becomes 5 minutes. The value is truncated to `int` before conversion.
        /// </summary>
        private static Nullable<TimeSpan> profileUpdateTerm;
        public static TimeSpan ProfileUpdateTerm
        {
            get
            {
                if (!profileUpdateTerm.HasValue)
                {
                    var value = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.StudioChampionship_ProfileUpdateTerm));
                    profileUpdateTerm = TimeSpan.FromSeconds(value);
                }
                return profileUpdateTerm.Value;
            }
        }

        private static Nullable<TimeSpan> rankingUpdateTerm;
        public static TimeSpan RankingUpdateTerm
        {
            get
            {
                if (!rankingUpdateTerm.HasValue)
                {
                    var value = Mathf.Max(0, (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.StudioChampionship_RankingUpdateTerm));
                    rankingUpdateTerm = TimeSpan.FromSeconds(value);
                }
                return rankingUpdateTerm.Value;
            }
        }
    }
    #endregion

    #region [ Down Recovery ]
    /// <summary>
    /// Knockdown recovery values that are read from the table again on every access, with no
    /// caching, so table updates take effect immediately.
    /// </summary>
    public static class DownRecovery
    {
        public static float RecoveryTime
        {
            get
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.NockDown_Recovery_Time);
            }
        }
        public static float RecoveryRealTime
        {
            get
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.NockDown_Recovery_RealTime);
            }
        }
        /// <summary>
        /// Ratio of the recovery time to its real-time counterpart. With a time of 3 and a real
        /// time of 1.5 this gives 2, and `RealTimePerSec` gives the reciprocal, 0.5. Both read the
        /// two keys fresh on each call.
        /// </summary>
        public static float RecoveryTimeScale
        {
            get
            {
                return RecoveryTime/RecoveryRealTime;
            }
        }
        /// <summary>
        /// Exact inverse of `RecoveryTimeScale`, so the product of the two is always 1 for the same
        /// table values.
        /// </summary>
        public static float RealTimePerSec
        {
            get
            {
                return RecoveryRealTime/RecoveryTime;
            }
        }
        public static float RecoveryPointPerTouch
        {
            get
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.NockDown_Recovery_Point_Per_Touch);
            }
        }
        public static float AutoRecoveryPointPerSec
        {
            get
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.NockDown_Auto_Recovery_Point_Per_Sec);
            }
        }
        public static float OneTabInterval
        {
            get
            {
                return (float)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.NockDown_One_Tab_Interval);
            }
        }
    }
    #endregion

    /// <summary>
    /// The toasts shown by id: an id's name is the string table key of its text.
    /// </summary>
    public enum ToastId
    {
        /// <summary>
        /// The name is the key of its text, so renaming a member changes which text is looked up.
        /// </summary>
        Popup_ChampionLeagueRank_TotalRank_RankingNoneGuide,
    }
}
