/*
 * Drives a computer-controlled boxer by enabling one child PlayMaker FSM at a time, each
 * registered under the AiModuleType that matches its FSM name. While a round runs, a fuzzy case
 * picks a module from the fuzzy table every few seconds. That case is built from decaying damage
 * and evade values, rage flags and a health comparison. Game events such as groggy, clinch, mega
 * punch, buffs or a full defensive meter push freeze entries, kept in priority order, whose module
 * overrides the fuzzy choice until they are released. Incoming callbacks are forwarded to the
 * enabled FSMs as named events, and the public action methods turn choices into boxer commands.
 * Awake must gather the modules before SetTarget or SetData write into them, and OnGameStart
 * applies play logs and command delays before resetting state for the match.
 */
using System;
using System.Collections.Generic;
using Champion;
using Champion.AI;
using HutongGames.PlayMaker;
using Marlboro;
using Marlboro.AI;
using Marlboro.AI.Freeze;
using Marlboro.AI.Fuzzy;
using Marlboro.AI.Pattern;
using Marlboro.InGame;
using Marlboro.MatchRound;
using Evdebex.Skill;
using Marlboro.UserData;
using Marlboro.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class AiAgent : MonoBehaviour, InGameEventHandler, IPlayDataSet, IEventSystemHandler {
  /// <summary>
  /// Fallback module used by CheckAlternates when PatternPlay is requested but this agent has no
  /// usable pattern ids; being static, a change applies to every agent at once.
  /// </summary>
  public static AiModuleType AlternateModulePatterns = AiModuleType.SmartNanta;

  public Character target { get; protected set; }
  public Character opponent {
    get { return GameManager.GetOpponent(target); }
  }
  public string fuzzyName { get; protected set; }
  public float timeModuleChanged { get; protected set; }
  public AiModuleType currentModule { get; protected set; }
  public float defensiveMeter { get; protected set; }

  /// <summary>
  /// True only while a defensive period is counting down and the SmartNanta module is the current
  /// one, so a defensive freeze that resolved to a different module does not count.
  /// </summary>
  protected bool isDefensive {
    get { return defensiveLeftTime > 0 && CheckModule(AiModuleType.SmartNanta); }
  }

  /// <summary>
  /// Each fuzzy tuning value comes from this agent's fuzzy data when loaded, otherwise from the
  /// manager-wide default.
  /// </summary>
  public float fuzzyModuleTime {
    get { return fuzzyData != null ? fuzzyData.moduleTime : AiManager.FuzzyModuleTime; }
  }
  public float fuzzyValueTime {
    get { return fuzzyData != null ? fuzzyData.valueTime : AiManager.FuzzyValueTime; }
  }
  public float fuzzyDamageAdd {
    get { return fuzzyData != null ? fuzzyData.damageAdd : AiManager.FuzzyDamageAdd; }
  }
  public float fuzzyDamageReduce {
    get { return fuzzyData != null ? fuzzyData.damageReduce : AiManager.FuzzyDamageReduce; }
  }
  public float fuzzyEvadeAdd {
    get { return fuzzyData != null ? fuzzyData.evadeAdd : AiManager.FuzzyEvadeAdd; }
  }
  public float fuzzyEvadeReduce {
    get { return fuzzyData != null ? fuzzyData.evadeReduce : AiManager.FuzzyEvadeReduce; }
  }

  public AiData newData { get; protected set; }
  public AiFuzzyData fuzzyData {
    get { return newData != null ? newData.fuzzyData : null; }
  }
  public AiRandomActionData randomActionData {
    get { return newData != null ? newData.randomAction : null; }
  }
  /// <summary>
  /// Length of a defensive period in seconds; defaults to 3 when no SmartNanta data is loaded.
  /// </summary>
  protected float SmartNantaTime {
    get { return newData != null && newData.smartNanta != null ? newData.smartNanta.moduleTime : 3f; }
  }
  protected float SmartNantaCoolTime {
    get { return newData != null && newData.smartNanta != null ? newData.smartNanta.coolTime : 3f; }
  }
  /// <summary>
  /// Per-second rates for the defensive meter; with no SmartNanta data both are 0, so
  /// UpdateDefensive never moves the meter and a defensive period never starts from blocking.
  /// </summary>
  protected float BlockMeterAdd {
    get { return newData != null && newData.smartNanta != null ? newData.smartNanta.blockMeterAdd : 0f; }
  }
  protected float BlockMeterReduce {
    get { return newData != null && newData.smartNanta != null ? newData.smartNanta.blockMeterReduce : 0f; }
  }

  protected AiFuzzyTable fuzzyTable;

  /// <summary>
  /// Maps each module type to the child FSM with that name; filled once in InitModules, and Select
  /// relies on it to enable and disable FSMs.
  /// </summary>
  protected Dictionary<AiModuleType, PlayMakerFSM> modules = new Dictionary<AiModuleType, PlayMakerFSM>();
  /// <summary>
  /// Pattern ids from the data that resolved to a non-empty pattern list; null or empty means
  /// PatternPlay is swapped for the fallback module.
  /// </summary>
  protected int[] patternIds;
  /// <summary>
  /// Handlers run when any boxer leaves the keyed state; only BlockBroken is registered.
  /// </summary>
  private Dictionary<BoxerState, BoxerFunc> stateExits;
  protected AiCommandDelay commandDelay = new AiCommandDelay();
  protected AiEvadeChance evadeChances = new AiEvadeChance();
  protected CancelChance cancelChances = new CancelChance();

  /// <summary>
  /// Active freezes keyed by priority; the lowest key is the one in control. SortedList.Add throws
  /// on a duplicate key, so two different freezes with equal priority cannot be active together.
  /// </summary>
  SortedList<int, AiFreezeData> freezeList = new SortedList<int, AiFreezeData>();
  protected AiFuzzyCase fuzzyCase = new AiFuzzyCase();

  /// <summary>
  /// Playing means PatternPlay is current, a pattern list is loaded and the index has not run past
  /// its end; patternIndex starts at -1 after selection, which still counts as playing.
  /// </summary>
  public bool isPlayingPatterns {
    get { return CheckModule(AiModuleType.PatternPlay) && patterns != null && patternIndex < patterns.Count; }
  }
  /// <summary>
  /// Finished is true only once a list is loaded and fully stepped through, so it is false before
  /// any pattern has been selected.
  /// </summary>
  public bool isFinishedPatterns {
    get { return patterns != null && !(patternIndex < patterns.Count); }
  }
  /// <summary>
  /// Reads and writes the FSM's "duration" float directly; without a PatternPlay FSM reads give 0
  /// and writes are dropped.
  /// </summary>
  protected float patternDuration {
    get { return _patternDuration != null ? _patternDuration.Value : 0f; }
    set {
      if (_patternDuration != null) {
        _patternDuration.Value = value;
      }
    }
  }

  private bool hasPlaylog {
    get { return playLogs != null && playLogs.Count > 0; }
  }

  /// <summary>
  /// The fuzzy table chooses modules only when no freeze is active.
  /// </summary>
  public bool fuzzyActive {
    get { return freezeList.Count == 0; }
  }

  private AiFreezeData freezeCurrent {
    get { return freezeList.Count > 0 ? freezeList.Values[0] : null; }
  }

  public bool activeAgent {
    get { return gameObject != null && gameObject.activeSelf; }
  }

  /// <summary>
  /// Pattern index chosen by an alternate module mapping in CheckAlternates; consumed and cleared
  /// by SelectRandomPattern.
  /// </summary>
  protected int? patternSelect;
  protected FilteredRandomChance randomChance = new FilteredRandomChance();
  protected float[] fuzzyValues;
  protected string fuzzyString;
  protected AiModuleType fuzzyModule;
  protected float fuzzyModuleUpdated;
  protected float fuzzyDamageUpdated;
  protected float fuzzyEvadeUpdated;
  protected float defensiveLeftTime;
  protected float defensiveCoolTime;
  protected RandomAttack randomAttack = new RandomAttack();
  protected FilteredRandomWeight<SideType> randomSide = new FilteredRandomWeight<SideType>();

  protected AiModuleType prevModule;
  protected List<IPlayDataSet> playDataSets;
  protected AiPenaltyHandler penaltyHandler;
  private List<AiComponent> components = new List<AiComponent>();
  protected float extraEvadeChance;

  #region Pattern Play
  public bool hasPatterns {
    get { return patternIds != null && patternIds.Length > 0; }
  }

  protected int patternId;
  protected List<AiPatternData> patterns;
  protected int patternIndex;
  protected CommandID patternCommand;
  protected FsmFloat _patternDuration;
  protected float patternUpdateTime;

  private List<PlayLog> playLogs;

  /// <summary>
  /// Play log types grouped into rows; CalcAttackCount selects a row by attack type value minus
  /// one.
  /// </summary>
  protected static readonly PlayLogType[][] PlayLogTypeAttacks = new PlayLogType[][] {
      new PlayLogType[] { PlayLogType.HayymakerL, PlayLogType.HayymakerR, PlayLogType.JabL, PlayLogType.JabR },
      new PlayLogType[] { PlayLogType.FakeHaymakerL, PlayLogType.FakeHaymakerR, PlayLogType.FakeJabL, PlayLogType.FakeJabR },
      new PlayLogType[] { PlayLogType.CounterHaymakerL, PlayLogType.CounterHaymakerR, PlayLogType.CounterJabL, PlayLogType.CounterJabR }
  };

  /// <summary>
  /// Sums the per-type counts for each AttackType value from Jab through Haymaker.
  /// </summary>
  private static long CalcAttackCount(List<PlayLog> logs) {
    if (logs == null || logs.Count == 0) {
      return 0;
    }

    long count = 0;
    for (AttackType i = AttackType.Jab; i <= AttackType.Haymaker; i++) {
      count += CalcAttackCount(logs, i);
    }

    return count;
  }

  private static long CalcAttackCount(List<PlayLog> logs, AttackType attackType) {
    if (logs == null || logs.Count == 0 || attackType == AttackType.Invalid) {
      return 0;
    }

    long count = 0;
    // An AttackType whose value minus one falls outside the three rows would throw here, so only
    // values from 1 to 3 are usable.
    int typeIndex = (int)attackType - 1;
    var allTypes = PlayLogTypeAttacks[typeIndex];
    for (int i = 0; i < allTypes.Length; i++) {
      count += logs.GetValue(allTypes[i]);
    }

    return count;
  }

  /// <summary>
  /// A single reservation slot: a new ReserveMethod call replaces any pending one.
  /// </summary>
  private string reservedMethod;
  private float? reservedTime;

  #endregion

  #region Setup

  /// <summary>
  /// Returns 0 for Invalid, before InitFuzzyValues, or for an index past the array, so callers
  /// never need their own bounds checks.
  /// </summary>
  public float GetFuzzyValue(AiFuzzyType type) {
    int index = (int)type;
    if (type == AiFuzzyType.Invalid || fuzzyValues == null || fuzzyValues.Length <= index) {
      return 0f;
    }
    return fuzzyValues[index];
  }

  /// <summary>
  /// Points every FSM's "agent" variable at the boxer's GameObject; modules without that variable
  /// are skipped, so this has effect only after InitModules has filled modules.
  /// </summary>
  public void SetTarget(Character boxer) {
    target = boxer;
    foreach (var module in modules.Values) {
      var agent = module.FsmVariables.GetFsmGameObject("agent");
      if (agent == null) {
        continue;
      }
      agent.Value = boxer.gameObject;
    }
  }

  /// <summary>
  /// Works on a clone of data; every derived helper (evade, attack, cancel chances) and every FSM
  /// variable is refreshed from it, then pattern ids and side weights are rebuilt.
  /// </summary>
  public void SetData(AiData data) {
    newData = data.Clone() as AiData;
    evadeChances.Set(newData);
    randomAttack.Set(newData);
    cancelChances.Set(newData);
    ApplyFsmData();
    ApplyFuzzyTable();
    ApplyPatternData();
    ApplySidePreference();
  }

  public void SetPlayLog(List<PlayLog> logs) {
    playLogs = logs;
  }

  /// <summary>
  /// Skipped in replays and before SetData. Reapplies play-log adjustments, then the command delay
  /// table: the player's boxer is keyed by the leader score, any other boxer by the selected NPC's
  /// delay id.
  /// </summary>
  private void Apply(MatchType matchType) {
    if (MonoSingleton<GameManager>.instance.isReplayMatch || newData == null) {
      return;
    }

    ApplyPlayLog(matchType);

    int delayId;
    if (GameManager.IsPlayer(target)) {
      delayId = (int)MonoSingleton<PCDataManager>.instance.LeaderScore;
    }
    else {
      delayId = MonoSingleton<Npc>.instance.selected.delayId;
    }
    SetCommandDelay(matchType, delayId);
  }

  /// <summary>
  /// Only when play logs are present: restores attackDefault from the table entry, recomputes the
  /// fake chance from the logs, and pushes the result to the FSMs again.
  /// </summary>
  private void ApplyPlayLog(MatchType match) {
    if (!hasPlaylog) {
      return;
    }

    var data = Marlboro.Xml.BaseTable<int, AiData, AiDataContainer, AiTable>.Instance.Get(newData.ID);
    if (data != null && newData != null) {
      newData.attackDefault = data.attackDefault;
    }

    if (newData.fakeAttack != null) {
      newData.fakeAttack.fakeChance = CalcFakeChance(playLogs);
    }

    ApplyFsmData();
  }

  /// <summary>
  /// Returns the base chance unless the logs hold both fake attacks and plain attacks; otherwise
  /// adds the fake-to-attack ratio scaled by the handler constant.
  /// </summary>
  private float CalcFakeChance(List<PlayLog> logs) {
    float baseChance = MonoSingleton<Constants>.instance.AiPlayDataFakeChanceBase;
    if (logs == null || logs.Count == 0) {
      return baseChance;
    }

    long fakeCount = logs.GetValue(PlayLogType.FakeAttack);
    if (fakeCount == 0) {
      return baseChance;
    }

    long attackCount = CalcAttackCount(logs);
    if (attackCount == 0) {
      return baseChance;
    }

    float handler = MonoSingleton<Constants>.instance.AiPlayDataFakeChanceHandler;
    // Example: base 0.1, handler 0.5, 20 fakes over 80 attacks gives 0.25 × 0.5 + 0.1 = 0.225,
    // clamped to the range 0 to 1.
    float ratio = (float)fakeCount / attackCount;
    return Mathf.Clamp01(ratio * handler + baseChance);
  }

  /// <summary>
  /// attack.side is the weight for Right and its complement to 100 is the weight for Left; side 70
  /// yields 70 Right and 30 Left, and a side above 100 leaves Left at 0.
  /// </summary>
  protected void ApplySidePreference() {
    var attack = newData.attackDefault;
    randomSide.Clear();
    randomSide.Add(SideType.Right, attack.side);
    randomSide.Add(SideType.Left, Mathf.Clamp(100 - attack.side, 0, 100));
  }

  /// <summary>
  /// Parses the comma-separated pattern ids, dropping tokens that are not integers and ids with no
  /// pattern rows; "3,x,5" yields [3, 5] when both ids exist, and empty data leaves patternIds
  /// null.
  /// </summary>
  protected void ApplyPatternData() {
    patternIds = null;
    if (newData == null || string.IsNullOrEmpty(newData.patterns)) {
      return;
    }

    var ids = new List<int>();
    foreach (var token in newData.patterns.Split(',')) {
      int id;
      if (!int.TryParse(token, out id)) {
        continue;
      }

      var list = Marlboro.Xml.BaseTable<int, List<AiPatternData>, AiPatternContainer, AiPatternTable>.Instance.Get(id);
      if (list == null || list.Count == 0) {
        continue;
      }

      ids.Add(id);
    }

    patternIds = ids.ToArray();
  }

  /// <summary>
  /// Keeps the previous table and name if the manager is unavailable, data has no fuzzy section, or
  /// the lookup fails.
  /// </summary>
  protected void ApplyFuzzyTable() {
    if (!AiManager.available || newData == null || newData.fuzzyData == null) {
      return;
    }

    int fuzzyId = newData.fuzzyData.fuzzyId;
    var table = Marlboro.Xml.BaseTable<int, AiData, AiDataContainer, AiTable>.Instance.GetFuzzyTable(fuzzyId);
    if (table == null) {
      return;
    }

    fuzzyTable = table;
    fuzzyName = fuzzyId.ToString();
  }

  /// <summary>
  /// Counter and combo chances go to every module; each optional data section goes only to the
  /// modules listed in its TargetModules; clinch values go only to the Clinch FSM.
  /// </summary>
  protected void ApplyFsmData() {
    if (newData == null) {
      return;
    }

    foreach (var module in modules.Values) {
      PlayMakerUtils.SetVariable(module, "CounterChance", newData.counterChance);
      PlayMakerUtils.SetVariable(module, "ComboChance", newData.comboChance);
    }

    if (newData.randomAction != null) {
      ApplyToModules(AiRandomActionData.TargetModules, fsm => AiExtension.Apply(newData.randomAction, fsm));
    }

    if (newData.evadeAttack != null) {
      ApplyToModules(AiEvadeAttackData.TargetModules, fsm => AiExtension.Apply(newData.evadeAttack, fsm));
    }

    if (newData.fakeAttack != null) {
      ApplyToModules(AiFakeAttackData.TargetModules, fsm => AiExtension.Apply(newData.fakeAttack, fsm));
    }

    if (newData.counterEvade != null) {
      ApplyToModules(AiCounterEvadeData.TargetModules, fsm => AiExtension.Apply(newData.counterEvade, fsm));
    }

    // Clinch settings are written only when a Clinch FSM was found among the children.
    PlayMakerFSM clinch;
    if (modules.TryGetValue(AiModuleType.Clinch, out clinch) && clinch != null) {
      PlayMakerUtils.SetVariable(clinch, "ClinchTry", newData.clinchTry);
      PlayMakerUtils.SetVariable(clinch, "ClinchEvade", newData.clinchEvade);
    }
  }

  /// <summary>
  /// Target modules absent from this agent are skipped silently.
  /// </summary>
  private void ApplyToModules(AiModuleType[] targetModules, Action<PlayMakerFSM> apply) {
    for (int i = 0; i < targetModules.Length; i++) {
      PlayMakerFSM module;
      if (modules.TryGetValue(targetModules[i], out module) && module != null) {
        apply(module);
      }
    }
  }

  /// <summary>
  /// No-op when the GameObject's active state already matches; otherwise toggles this component,
  /// its GameObject and the current module's FSM together.
  /// </summary>
  public void SetActive(bool value) {
    if (activeAgent == value) {
      return;
    }

    enabled = value;
    gameObject.SetActive(value);

    PlayMakerFSM module;
    if (modules.TryGetValue(currentModule, out module)) {
      module.enabled = value;
    }
  }

  public bool IsTarget(Character boxer) {
    return target == boxer;
  }

  /// <summary>
  /// Sized for four fuzzy value slots, indexed by AiFuzzyType.
  /// </summary>
  protected void InitFuzzyValues() {
    fuzzyValues = new float[4];
  }

  /// <summary>
  /// Applying the negative of each current value drives it to 0 through the normal update path,
  /// which also refreshes the Damage and Evade steps in fuzzyCase.
  /// </summary>
  protected void ResetFuzzyValues() {
    UpdateFuzzyDamage(-GetFuzzyValue(AiFuzzyType.Damage));
    UpdateFuzzyEvade(-GetFuzzyValue(AiFuzzyType.Evade));
  }

  /// <summary>
  /// Disables every child FSM first so only Select can turn one on; names that are not AiModuleType
  /// values are ignored, and for duplicate names the first FSM found wins.
  /// </summary>
  protected void InitModules() {
    var enumUtil = EnumUtil<AiModuleType>.Instance;
    foreach (var fsm in GetComponentsInChildren<PlayMakerFSM>()) {
      fsm.enabled = false;
      if (!enumUtil.IsDefined(fsm.FsmName)) {
        continue;
      }

      var type = enumUtil.Parse(fsm.FsmName);
      if (modules.ContainsKey(type)) {
        continue;
      }

      modules.Add(type, fsm);
    }

    currentModule = AiModuleType.None;

    PlayMakerFSM patternModule;
    if (modules.TryGetValue(AiModuleType.PatternPlay, out patternModule)) {
      _patternDuration = patternModule.FsmVariables.GetFsmFloat("duration");
    }

    // Guarded so a second call does not add the same key again, which Dictionary.Add would reject.
    if (stateExits == null) {
      stateExits = new Dictionary<BoxerState, BoxerFunc>();
      stateExits.Add(BoxerState.BlockBroken, OnBlockBrokenEnd);
    }
  }

  /// <summary>
  /// The penalty handler reports penalty on and off through OnPenaltyChange and is also reset and
  /// updated with the other components.
  /// </summary>
  private void InitComponents() {
    penaltyHandler = new AiPenaltyHandler(this);
    penaltyHandler.onStateChange += OnPenaltyChange;
    components.Add(penaltyHandler);
  }

  /// <summary>
  /// Freezes with the opponent as sender, so the Opponent variant of the Penalty freeze data is
  /// used.
  /// </summary>
  private void OnPenaltyChange(bool active) {
    if (active) {
      Freeze(AiFreezeType.Penalty, opponent);
    }
    else {
      ResetFreeze(AiFreezeType.Penalty, opponent);
    }
  }

  #endregion

  #region Basic Flow

  /// <summary>
  /// Modules must exist before fuzzy values, components and play data sets are built; listeners are
  /// attached last.
  /// </summary>
  void Awake() {
    InitModules();
    InitFuzzyValues();
    InitComponents();
    InitPlayDataSet();

    AttachListener();
  }

  void OnDestroy() {
    DetachListener();
  }

  /// <summary>
  /// Registers for attack and weaving enable/disable events; DetachListener in OnDestroy removes
  /// the same four.
  /// </summary>
  private void AttachListener() {
    EventDelegateManager.instance.AddListener(EventExecuteID.DisableAttack, this);
    EventDelegateManager.instance.AddListener(EventExecuteID.EnableAttack, this);
    EventDelegateManager.instance.AddListener(EventExecuteID.DisableWeaving, this);
    EventDelegateManager.instance.AddListener(EventExecuteID.EnableWeaving, this);
  }

  /// <summary>
  /// The manager may already be torn down during shutdown, hence the availability check.
  /// </summary>
  private void DetachListener() {
    if (EventDelegateManager.available) {
      EventDelegateManager.instance.DetachListener(EventExecuteID.DisableAttack, this);
      EventDelegateManager.instance.DetachListener(EventExecuteID.EnableAttack, this);
      EventDelegateManager.instance.DetachListener(EventExecuteID.DisableWeaving, this);
      EventDelegateManager.instance.DetachListener(EventExecuteID.EnableWeaving, this);
    }
  }

  /// <summary>
  /// Runs only while a round is in progress; the defensive meter updates before the fuzzy step so a
  /// defensive freeze raised this frame already blocks the fuzzy choice.
  /// </summary>
  void Update() {
    if (!GameManager.rounding) {
      return;
    }

    // 방어 중 시간 차감
    UpdateDefensive();

    // 퍼지로 상황 판단
    UpdateFuzzy();

    // 패턴 플레이
    UpdatePatternPlay();

    UpdateComponents();
  }

  /// <summary>
  /// Reserved methods fire after all Update work of the frame.
  /// </summary>
  void LateUpdate() {
    UpdateReservedMethod();
  }

  /// <summary>
  /// Clears module, fuzzy and pattern state, then releases freezes; ResetFreeze reapplies the fuzzy
  /// module only if the agent is active.
  /// </summary>
  void Reset() {
    prevModule = AiModuleType.None;
    currentModule = AiModuleType.None;
    fuzzyCase = new AiFuzzyCase();
    fuzzyModuleUpdated = 0f;
    fuzzyString = string.Empty;
    fuzzyModule = AiModuleType.None;
    // fuzzyValues must already exist from Awake, since Array.Clear rejects a null array.
    Array.Clear(fuzzyValues, 0, fuzzyValues.Length);
    patternId = 0;
    patterns = null;
    patternUpdateTime = 0f;
    patternSelect = null;

    // Runs after fuzzyCase was replaced, so the new case gets its Damage and Evade steps from the
    // zeroed values.
    ResetFuzzyValues();
    ResetDefensive();
    ResetFreeze();

    ResetComponents();
  }

  void ResetDefensive() {
    defensiveLeftTime = defensiveCoolTime = 0f;
    defensiveMeter = 0f;
  }

  /// <summary>
  /// Used between rounds and on knockdowns: deactivates the agent and drops fuzzy values, defensive
  /// state and all freezes.
  /// </summary>
  void ResetOnRound() {
    SetActive(false);
    ResetFuzzyValues();
    ResetDefensive();
    ResetFreeze();
  }

  /// <summary>
  /// Resolves a requested module in up to three steps: a pattern-index alias becomes PatternPlay
  /// with a preset pattern, PatternPlay without patterns becomes the static fallback, and anything
  /// else goes through the per-match-type alternative table.
  /// </summary>
  AiModuleType CheckAlternates(AiModuleType type) {
    int index;
    // When the manager maps this type to a pattern index, that index is stored for
    // SelectRandomPattern to use.
    if (AiManager.GetPatternPlayIndex(type, out index)) {
      type = AiModuleType.PatternPlay;
      patternSelect = index;
    }

    // The fallback is returned as is, without the table lookup below.
    if (type == AiModuleType.PatternPlay && !hasPatterns) {
      return AlternateModulePatterns;
    }

    return Marlboro.Xml.BaseTable<int, AiData, AiDataContainer, AiTable>.Instance.GetAlternativeModule(type, MonoSingleton<GameManager>.instance.matchType);
  }

  /// <summary>
  /// Switches the single enabled FSM. Reselecting the current module does nothing, except
  /// PatternPlay, which restarts once its pattern list is finished or not loaded.
  /// </summary>
  void Select(AiModuleType type) {
    type = CheckAlternates(type);
    if (CheckModule(type)) {
      if (type != AiModuleType.PatternPlay) {
        return;
      }

      if (isPlayingPatterns) {
        return;
      }
    }

    // The old FSM is disabled before the new one is enabled; when both resolve to the same FSM it
    // ends up enabled.
    PlayMakerFSM module;
    if (modules.TryGetValue(currentModule, out module)) {
      module.enabled = false;
    }

    if (modules.TryGetValue(type, out module)) {
      module.enabled = true;
    }

    prevModule = currentModule;
    currentModule = type;
  }

  bool CheckModule(AiModuleType module) {
    return currentModule == module;
  }

  void Freeze(AiFreezeType type, Character sender) {
    string freezeName = EnumUtil<AiFreezeType>.Instance.GetEnumString(type);
    Freeze(freezeName, sender);
  }

  /// <summary>
  /// Adds a freeze looked up by name and by whether the sender is this agent's boxer or the
  /// opponent; names with no data, and freezes already present, are ignored.
  /// </summary>
  void Freeze(string freezeName, Character sender) {
    BuffTarget target = IsTarget(sender) ? BuffTarget.Boxer : BuffTarget.Opponent;
    var freeze = Marlboro.Xml.BaseTable<int, AiData, AiDataContainer, AiTable>.Instance.GetFreezeData(freezeName, target);
    if (freeze == null) {
      return;
    }

    if (freezeList.ContainsValue(freeze)) {
      return;
    }

    // A smaller priority number wins: with priority 5 in control, a new priority 3 takes over at
    // once, while a new 7 is only queued.
    bool select = freezeCurrent == null || freeze.priority < freezeCurrent.priority;
    if (select) {
      Select(freeze.module);
    }

    freezeList.Add(freeze.priority, freeze);
  }

  void ResetFreeze(AiFreezeType type, Character sender) {
    string freezeName = EnumUtil<AiFreezeType>.Instance.GetEnumString(type);
    ResetFreeze(freezeName, sender);
  }

  /// <summary>
  /// Removes a freeze if present. When it was the one in control, lower entries are popped until
  /// one has runOnRestore, whose module is then selected; entries without it are discarded.
  /// </summary>
  void ResetFreeze(string freezeName, Character sender) {
    BuffTarget target = IsTarget(sender) ? BuffTarget.Boxer : BuffTarget.Opponent;
    var freeze = Marlboro.Xml.BaseTable<int, AiData, AiDataContainer, AiTable>.Instance.GetFreezeData(freezeName, target);

    // IndexOfValue returns -1 when the freeze data is null or not in the list, which ends the call
    // here.
    int index = freezeList.IndexOfValue(freeze);
    bool exist = index >= 0 && index < freezeList.Count;
    if (!exist) {
      return;
    }

    freezeList.RemoveAt(index);

    bool priority = index == 0;
    if (priority) {
      while (freezeList.Count > 0) {
        var newFreeze = freezeList.Values[0];
        if (newFreeze.runOnRestore) {
          Select(newFreeze.module);
          break;
        }
        else {
          freezeList.RemoveAt(0);
        }
      }
    }

    // Once nothing is frozen, the fuzzy table chooses the module again immediately rather than
    // waiting for the next fuzzy tick.
    if (fuzzyActive) {
      ApplyFuzzyModule();
    }
  }

  /// <summary>
  /// Drops every freeze without restore handling.
  /// </summary>
  void ResetFreeze() {
    freezeList.Clear();

    if (!activeAgent) {
      return;
    }

    ApplyFuzzyModule();
  }

  public void ResetFreezeEnableClinch() {
    ResetFreeze(AiFreezeType.EnableClinch, target);
  }

  void ResetComponents() {
    for (int i = 0; i < components.Count; i++) {
      components[i].Reset();
    }
  }

  /// <summary>
  /// Clears the clan evade bonus and reapplies match data, mirroring OnExtraEvadeChance.
  /// </summary>
  void ResetExtraChance() {
    extraEvadeChance = 0f;

    Apply(MonoSingleton<GameManager>.instance.matchType);
  }
  #endregion

  #region Event Notifier

  /// <summary>
  /// The enum name has underscores turned into spaces and gets an "OPPONENT " prefix when the
  /// sender is not this boxer, so ATTACK_END from the opponent becomes "OPPONENT ATTACK END". The
  /// penalty handler sees the raw event as well.
  /// </summary>
  public void SendEvent(AiEventType eventType, Character sender, CommandID command = CommandID.Invalid) {
    string eventName = EnumUtil<AiEventType>.Instance.GetEnumString(eventType).Replace("_", " ");
    if (target != sender) {
      eventName = string.Format("OPPONENT {0}", eventName);
    }

    SendEvent(eventName);

    penaltyHandler.SendEvent(eventType, sender, command);
  }

  /// <summary>
  /// Only enabled FSMs receive the event, which in practice is the current module.
  /// </summary>
  public void SendEvent(string eventName) {
    foreach (var module in modules.Values) {
      if (!module.enabled) {
        continue;
      }

      module.Fsm.Event(eventName);
    }
  }

  #endregion

  #region Delayed Execution

  /// <summary>
  /// Schedules a method of this component by name to run at least delayTime seconds from now.
  /// </summary>
  public void ReserveMethod(string methodName, float delayTime) {
    reservedTime = Time.time + delayTime;
    reservedMethod = methodName;
  }

  public void CancelMethod(string methodName) {
    if (!string.IsNullOrEmpty(reservedMethod) && reservedMethod.Equals(methodName)) {
      reservedMethod = null;
      reservedTime = null;
    }
  }

  /// <summary>
  /// Fires once the due time has passed, then clears the slot whether or not a name was stored.
  /// </summary>
  void UpdateReservedMethod() {
    if (reservedTime != null && Time.time >= reservedTime) {
      if (!string.IsNullOrEmpty(reservedMethod)) {
        // MonoBehaviour.Invoke looks the method up by name on this component.
        Invoke(reservedMethod, 0f);
      }
      reservedMethod = null;
      reservedTime = null;
    }
  }


  #endregion

  #region Commands

  /// <summary>
  /// Dropped while the agent is inactive, so FSM actions cannot queue commands between rounds.
  /// </summary>
  void Command(CommandID command, string commandParam = "") {
    if (!activeAgent) {
      return;
    }

    target.Command(command, commandParam);
  }

  public void ResetCommand() {
    target.ClearQueuedCommands();
  }

  /// <summary>
  /// In Idle there is no state change to raise IDLE, so the event is sent by hand; while blocking
  /// an Idle command releases the block. Queued commands are cleared first in both cases.
  /// </summary>
  public void Idle() {
    ResetCommand();

    if (target.CheckState(BoxerState.Idle)) {
      // 변화가 없어서 이벤트가 발생하지 않으니 강제로 시킨다.
      SendEvent(AiEventType.IDLE, target, CommandID.Invalid);
    }
    else if (target.CheckState(BoxerState.Block)) {
      Command(CommandID.Idle);
    }
  }

  public void Provoke() {
    ResetCommand();

    target.Provoke();
  }

  public void Guard() {
    Command(CommandID.Block);
  }

  public void GuardOff() {
    Idle();
  }

  /// <summary>
  /// Evades away from the side the opponent is attacking from: Left gives Evade_R, any other side
  /// gives Evade_L.
  /// </summary>
  public void Evade() {
    var opponent = GameManager.GetOpponent(target);

    bool left = opponent.curSide == SideType.Left;
    Command(left ? CommandID.Evade_R : CommandID.Evade_L);
  }

  /// <summary>
  /// 상대가 공격을 시작했으면 회피 확률에 따라 올바른 방향 또는 잘못된 방향으로 회피하고,
  /// 그렇지 않으면 랜덤한 방향으로 회피한다.
  /// </summary>
  public void EvadeRandomly() {
    var opponent = GameManager.GetOpponent(target);
    if (opponent != null && opponent.attackState == AttackState.Begin) {
      float chance = GetEvadeChance();
      if (RandomExtensions.Random01(chance)) {
        Evade();
      }
      else {
        EvadeWrong();
      }
    }
    else {
      EvadeRandomSide();
    }
  }

  /// <summary>
  /// Side comes from the weighted side preference built in ApplySidePreference.
  /// </summary>
  private void EvadeRandomSide() {
    var side = GetRandomSide();
    Command(side == SideType.Left ? CommandID.Evade_L : CommandID.Evade_R);
  }

  /// <summary>
  /// Evades toward the incoming side, the opposite of Evade, so the attack still lands.
  /// </summary>
  public void EvadeWrong() {
    var opponent = GameManager.GetOpponent(target);
    bool isAttackBeigin = opponent.attackState == AttackState.Begin;
    if (isAttackBeigin) {
      switch (opponent.curSide) {
        case SideType.Left:
          Command(CommandID.Evade_L);
          break;
        case SideType.Right:
          Command(CommandID.Evade_R);
          break;
        // An attacking opponent with no left or right side gives no command at all.
        default:
          return;
      }
    }
    else {
      EvadeRandomSide();
    }
  }

  public void Clinch() {
    Command(CommandID.Clinch);
  }

  /// <summary>
  /// Relies on CommandID listing two entries per attack type in order starting at Jab_L. For
  /// (int)type 2 and (int)side 2 the result is Jab_L + 2 + 1, or Jab_L + 3.
  /// </summary>
  private static CommandID GetAttackCommand(AttackType type, SideType side) {
    if (type == AttackType.Invalid || side == SideType.Invalid) {
      return CommandID.Invalid;
    }

    var command = (int)CommandID.Jab_L + ((int)type - 1) * 2 + ((int)side - 1);
    return (CommandID)command;
  }

  public void Attack() {
    if (newData == null || newData.attackDefault == null) {
      return;
    }

    var side = GetRandomSide();
    var type = GetRandomAttack();

    Attack(type, side);
  }

  /// <summary>
  /// Chance grows as rage and remaining DP fall: rage 0.2 with gradient 2 and sensitivity 0.5 gives
  /// 0.8² × 0.5 = 0.32, DP at half with gradient 1 and sensitivity 0.2 adds 0.1, for a 0.42 roll.
  /// </summary>
  protected bool CheckMegaPunchChance() {
    var boxer = target;
    if (!boxer.canUseMegaPunch) {
      return false;
    }

    var megaPunch = newData.megapunch;
    if (megaPunch == null) {
      return false;
    }

    // curDP times inverseMaxHP is the DP fraction, so an empty DP pool gives the full
    // dpSensitivity.
    var rageChance = Mathf.Pow(1f - boxer.rageGauge, megaPunch.rageGradient) * megaPunch.rageSensitivity;
    var dpChance = Mathf.Pow(1f - boxer.curDP * boxer.inverseMaxHP, megaPunch.dpGradient) * megaPunch.dpSensitivity;

    var ratio = Mathf.Clamp01(rageChance + dpChance);

    return RandomExtensions.Random01(ratio);
  }

  /// <summary>
  /// Every normal attack first rolls for a mega punch, which replaces the requested type and side
  /// on success.
  /// </summary>
  protected void Attack(AttackType type, SideType side) {
    CommandID command = CommandID.Invalid;

    if (CheckMegaPunchChance()) {
      command = CommandID.MegaPunch;
    }
    else {
      command = GetAttackCommand(type, side);
    }

    Command(command);
  }

  public void JabAttack() {
    var side = GetRandomSide();
    Attack(AttackType.Jab, side);
  }

  /// <summary>
  /// Picks Hook or Haymaker with even odds and sends it without the mega punch roll used by Attack.
  /// </summary>
  public void FakeAttack() {
    var side = GetRandomSide();
    var type = randomChance.Next(0.5f) ? AttackType.Hook : AttackType.Haymaker;

    var command = GetAttackCommand(type, side);
    Command(command);
  }

  /// <summary>
  /// Answers the opponent's current attack with the counter type from randomAttack; when no counter
  /// exists, a regular random attack is made.
  /// </summary>
  public void CounterAttack() {
    var opponent = GameManager.GetOpponent(target);
    var type = randomAttack.GetCounterAttack(opponent.curAttack);
    if (type == AttackType.Invalid) {
      Attack();
      return;
    }

    var side = GetRandomSide();
    Attack(type, side);
  }

  public void CounterEvadeJab() {
    CounterEvade(AttackType.Jab);
  }

  public void CounterEvadeRandom() {
    var type = GetRandomAttack();
    CounterEvade(type);
  }

  /// <summary>
  /// Aims at the opponent's current side, falling back to a random side when the opponent has none.
  /// </summary>
  private void CounterEvade(AttackType attackType) {
    var opponent = GameManager.GetOpponent(target);
    var side = opponent.curSide;
    if (side == SideType.Invalid) {
      side = GetRandomSide();
    }
    var command = GetAttackCommand(attackType, side);
    Command(command);
  }

  /// <summary>
  /// 직전 공격과 같은 타입이 선택되면 반대 사이드로, 아니면 랜덤 사이드로 공격한다.
  /// 직전 공격이 없으면 일반 공격을 한다.
  /// </summary>
  public void ComboAttack() {
    var attribute = target.curAttack != null ? target.curAttack : target.prevAttack;

    // 첫 공격?
    if (attribute == null || attribute.side == SideType.Invalid) {
      Attack();
      return;
    }

    var type = GetRandomAttack();
    SideType side = SideType.Invalid;

    // Repeating the same type switches to the other hand; this also maps a side that is neither
    // Left nor Right to Left.
    if (attribute.type == type) {
      side = attribute.side == SideType.Left ? SideType.Right : SideType.Left;
    }
    else {
      side = GetRandomSide();
    }

    Attack(type, side);
  }

  /// <summary>
  /// 직전 공격의 반대 사이드로 랜덤 타입 공격을 한다.
  /// </summary>
  public void DefiniteAttack() {
    // Unlike ComboAttack, a previous attack of any type forces the opposite side; one with an
    // Invalid side yields Left.
    SideType side = SideType.Invalid;
    var type = GetRandomAttack();
    var attribute = target.curAttack ?? target.prevAttack;
    if (attribute != null) {
      side = attribute.side == SideType.Left ? SideType.Right : SideType.Left;
    }
    else {
      side = GetRandomSide();
    }

    Attack(type, side);
  }

  /// <summary>
  /// Attack type is weighted by this boxer's parsed state and the opponent.
  /// </summary>
  public AttackType GetRandomAttack() {
    var state = GetBoxerState();
    return randomAttack.Random(state, opponent);
  }

  public SideType GetRandomSide() {
    SideType value = SideType.Left;
    randomSide.Next(out value);

    return value;
  }

  /// <summary>
  /// Every patternCycle seconds a patternChance roll may raise the PatternPlay freeze; the timer
  /// restarts after each roll whatever its outcome. A chance of 0 or a non-positive cycle turns
  /// this off.
  /// </summary>
  void UpdatePatternPlay() {
    if (!hasPatterns) {
      return;
    }

    if (newData.patternChance == 0 || newData.patternCycle <= 0) {
      return;
    }

    patternUpdateTime += Time.deltaTime;
    if (patternUpdateTime < newData.patternCycle) {
      return;
    }

    if (randomChance.Next(newData.patternChance)) {
      Freeze(AiFreezeType.PatternPlay, target);
    }

    patternUpdateTime = 0f;
  }

  private void UpdateComponents() {
    for (int i = 0; i < components.Count; i++) {
      components[i].Update();
    }
  }

  /// <summary>
  /// Loads a pattern list for PatternPlay, preferring the index stored by CheckAlternates when it
  /// is in range; any failure releases the PatternPlay freeze so control returns to the next freeze
  /// or the fuzzy table.
  /// </summary>
  public void SelectRandomPattern() {
    if (!AiManager.available) {
      ResetFreeze(AiFreezeType.PatternPlay, target);
      return;
    }

    int id = 0;
    if (patternIds != null && patternIds.Length > 0) {
      if (patternSelect != null && patternSelect >= 0 && patternSelect < patternIds.Length) {
        id = patternIds[(int)patternSelect];
      }
      else {
        id = patternIds[Random.Range(0, patternIds.Length)];
      }
    }

    var list = Marlboro.Xml.BaseTable<int, List<AiPatternData>, AiPatternContainer, AiPatternTable>.Instance.Get(id);

    if (list == null || list.Count == 0) {
      ResetFreeze(AiFreezeType.PatternPlay, target);
      return;
    }

    this.patternId = id;
    this.patterns = list;
    // Starts at -1 so the first PlayNextPattern moves to step 0.
    this.patternIndex = -1;
    this.patternSelect = null;
    this.patternCommand = CommandID.Invalid;
  }

  /// <summary>
  /// Advances one step and issues its command; running past the end releases the PatternPlay
  /// freeze.
  /// </summary>
  public void PlayNextPattern() {
    patternIndex++;
    if (patterns == null || patternIndex >= patterns.Count) {
      ResetFreeze(AiFreezeType.PatternPlay, target);
      return;
    }

    var pattern = patterns[patternIndex];

    // A zero duration becomes float.MaxValue, so that step lasts until the FSM moves on by other
    // means.
    patternDuration = pattern.duration == 0f ? float.MaxValue : pattern.duration;
    patternCommand = pattern.SelectCommand();

    // A mega punch step the boxer cannot use is skipped by recursing to the following step.
    if (patternCommand == CommandID.MegaPunch) {
      if (target.canUseMegaPunch) {
        Command(patternCommand, pattern.commandParam);
      }
      else {
        PlayNextPattern();
      }
    }
    else {
      Command(patternCommand, pattern.commandParam);
    }
  }

  /// <summary>
  /// Does nothing during the cooldown after a defensive period or while game time is paused. A
  /// running period counts down and ends at 0; otherwise the meter fills while the opponent blocks
  /// and drains while not.
  /// </summary>
  protected void UpdateDefensive() {
    if (defensiveCoolTime > Time.time) {
      return;
    }

    float deltaTime = GameTime.deltaTime;
    if (deltaTime == 0f) {
      return;
    }

    if (defensiveLeftTime > 0) {
      defensiveLeftTime = Mathf.Max(0, defensiveLeftTime - deltaTime);
      if (defensiveLeftTime == 0f) {
        OnDefensiveEnd();
        return;
      }
    }

    var opponent = GameManager.GetOpponent(target);
    bool block = opponent.CheckState(BoxerState.Block);

    // With blockMeterAdd 0.5, two seconds of unbroken opponent blocking take the meter from 0 to
    // 1.
    float value = GameTime.deltaTime * (!block ? -BlockMeterReduce : BlockMeterAdd);
    float prev = defensiveMeter;
    defensiveMeter = Mathf.Clamp01(defensiveMeter + value);
    // Only the crossing into 1 or 0 triggers, not every frame spent there.
    if (prev != 1f && defensiveMeter == 1f) {
      // 최대치가 되면 다음 방어 스위치 시작
      OnDefensive();
    }
    else if (prev != 0f && defensiveMeter == 0f) {
      // 완전 복구 되면 방어 스위치 끝
      OnDefensiveEnd();
    }
  }

  /// <summary>
  /// Calls RecoveryClinch on both boxers once per intervalRoundTime of round time for as long as
  /// this boxer is clinching; waits are converted to real seconds, and a zero wait ends the loop.
  /// </summary>
  private System.Collections.IEnumerator RecoveryClinch(float intervalRoundTime) {
    float fireTime = GameTime.totalRoundTime + intervalRoundTime;
    Character opponent = GameManager.GetOpponent(target);
    while (target.isClinching) {
      if (fireTime <= GameTime.totalRoundTime) {
        target.RecoveryClinch();
        if (opponent != null) {
          opponent.RecoveryClinch();
        }
        fireTime = GameTime.totalRoundTime + intervalRoundTime;
      }

      float waitTime = GameTime.RoundTimeToRealTime(fireTime - GameTime.totalRoundTime);

      if (waitTime == 0) {
        yield break;
      }

      yield return new WaitForSeconds(waitTime);
    }
    yield return null;
  }

  /// <summary>
  /// Same timing scheme as RecoveryClinch, but for this boxer's groggy state only.
  /// </summary>
  private System.Collections.IEnumerator RecoveryGroggy(float intervalRoundTime) {
    float fireTime = GameTime.totalRoundTime + intervalRoundTime;
    while (target.isGroggy) {
      if (fireTime <= GameTime.totalRoundTime) {
        target.RecoveryGroggy();
        fireTime = GameTime.totalRoundTime + intervalRoundTime;
      }

      float waitTime = GameTime.RoundTimeToRealTime(fireTime - GameTime.totalRoundTime);

      if (waitTime == 0) {
        yield break;
      }

      yield return new WaitForSeconds(waitTime);
    }
    yield return null;
  }

  /// <summary>
  /// The fuzzy values decay every frame even when frozen; a module is chosen only when no freeze is
  /// active and fuzzyModuleTime seconds have passed since the last choice.
  /// </summary>
  protected void UpdateFuzzy() {
    UpdateFuzzyDamage();
    UpdateFuzzyEvade();

    if (!fuzzyActive) {
      return;
    }

    if (Time.time - fuzzyModuleUpdated < fuzzyModuleTime) {
      return;
    }

    ApplyFuzzyModule();
    fuzzyModuleUpdated = Time.time;
  }

  /// <summary>
  /// The table is consulted only when the case string changes; Select is still called every time so
  /// a lost module is restored.
  /// </summary>
  protected void ApplyFuzzyModule() {
    if (fuzzyTable == null) {
      return;
    }

    fuzzyCase.Situation = CalcSituation();

    string caseString = fuzzyCase.ToString();
    if (caseString != fuzzyString) {
      fuzzyString = caseString;
      fuzzyModule = fuzzyTable.GetModule(fuzzyString);
    }

    Select(fuzzyModule);
  }

  /// <summary>
  /// Decay waits until fuzzyValueTime seconds after the last hit raised the value, then lowers it
  /// by fuzzyDamageReduce per second.
  /// </summary>
  protected void UpdateFuzzyDamage() {
    if (Time.time - fuzzyDamageUpdated < fuzzyValueTime) {
      return;
    }

    float value = Mathf.Max(0f, fuzzyDamageReduce * Time.deltaTime);
    UpdateFuzzyDamage(-value);
  }

  /// <summary>
  /// The value stays within 0 to 1 and maps to a step: below the low threshold Low, below the high
  /// threshold Medium, otherwise High.
  /// </summary>
  protected void UpdateFuzzyDamage(float delta) {
    var index = (int)AiFuzzyType.Damage;
    var value = Mathf.Clamp01(fuzzyValues[index] + delta);
    fuzzyValues[index] = value;

    var step = AiFuzzyValueStep3.Low;
    if (value < AiManager.FuzzyDamageStepLow) {
      step = AiFuzzyValueStep3.Low;
    }
    else if (value < AiManager.FuzzyDamageStepHigh) {
      step = AiFuzzyValueStep3.Medium;
    }
    else {
      step = AiFuzzyValueStep3.High;
    }

    fuzzyCase.Damage = step;
  }

  protected void UpdateFuzzyEvade() {
    if (Time.time - fuzzyEvadeUpdated < fuzzyValueTime) {
      return;
    }

    float value = Mathf.Max(0f, fuzzyEvadeReduce * Time.deltaTime);
    UpdateFuzzyEvade(-value);
  }

  /// <summary>
  /// Same clamping and three-step mapping as the damage value, using the evade thresholds.
  /// </summary>
  protected void UpdateFuzzyEvade(float delta) {
    var index = (int)AiFuzzyType.Evade;
    var value = Mathf.Clamp01(fuzzyValues[index] + delta);
    fuzzyValues[index] = value;

    var step = AiFuzzyValueStep3.Low;
    if (value < AiManager.FuzzyEvadeStepLow) {
      step = AiFuzzyValueStep3.Low;
    }
    else if (value < AiManager.FuzzyEvadeStepHigh) {
      step = AiFuzzyValueStep3.Medium;
    }
    else {
      step = AiFuzzyValueStep3.High;
    }

    fuzzyCase.Evade = step;
  }

  /// <summary>
  /// Own DP ratio at or above the opponent's gives Liveness. Own 0.4 against 0.8 is a gap of 0.4,
  /// at least 0.35, so Defensive; own 0.4 against 0.6 is a gap of 0.2, so Neutral.
  /// </summary>
  protected AiFuzzySituation CalcSituation() {
    var opponent = GameManager.GetOpponent(target);
    float dpRatio = target.normalizeDP;
    float opponentDPRatio = opponent.normalizeDP;

    // 1. 체력 비율이 상대 이상이면 적극적
    if (dpRatio >= opponentDPRatio) {
      return AiFuzzySituation.Liveness;
    }

    // 2. 체력 비율 차이가 크면 방어적, 아니면 중립
    if (opponentDPRatio - dpRatio >= 0.35f) {
      return AiFuzzySituation.Defensive;
    }

    return AiFuzzySituation.Neutral;
  }

  #endregion

  #region Callback

  public void OnCommandDone() {
    SendEvent("COMMAND DONE");
  }

  public void OnIdle(Character sender) {
    SendEvent(AiEventType.IDLE, sender, CommandID.Invalid);
  }

  /// <summary>
  /// Match data is applied before Reset, and boxer listeners are attached before components hear of
  /// the new game.
  /// </summary>
  public void OnGameStart() {
    Apply(MonoSingleton<GameManager>.instance.matchType);

    SetActive(false);
    Reset();
    SetBoxerEventListener(true);

    for (int i = 0; i < components.Count; i++) {
      components[i].OnStartGame(MonoSingleton<GameManager>.instance.matchType);
    }
  }

  /// <summary>
  /// Detaches boxer listeners first so no callback arrives while state is reset; play logs are
  /// dropped so the next match starts without them.
  /// </summary>
  public void OnGameOver() {
    SetBoxerEventListener(false);

    SetActive(false);
    Reset();

    playLogs = null;

    for (int i = 0; i < components.Count; i++) {
      components[i].OnEndGame();
    }
  }

  /// <summary>
  /// Subscribes to or unsubscribes from every boxer; state, buff and super armor events are wired
  /// only for boxers with a skill system.
  /// </summary>
  void SetBoxerEventListener(bool attach) {
    foreach (var boxer in GameManager.boxers) {
      if (attach) {
        boxer.onStaminaWarning += OnStaminaWarning;
        if (boxer.skillSystem != null) {
          boxer.onStateChange += OnBoxerStateChange;
          boxer.skillSystem.onBuff += OnBuff;
          boxer.skillSystem.onSuperArmor += OnSuperArmor;
        }
      }
      else {
        boxer.onStaminaWarning -= OnStaminaWarning;
        if (boxer.skillSystem != null) {
          boxer.onStateChange -= OnBoxerStateChange;
          boxer.skillSystem.onBuff -= OnBuff;
          boxer.skillSystem.onSuperArmor -= OnSuperArmor;
        }
      }
    }
  }

  public void OnRoundStart() {
    for (int i = 0; i < components.Count; i++) {
      components[i].OnRoundStart();
    }
  }

  /// <summary>
  /// The first rounding call after a pause clears stale queued commands before activating, then
  /// lets the fuzzy table pick a module unless frozen.
  /// </summary>
  public void OnRounding() {
    if (!activeAgent) {
      target.ClearQueuedCommands();
      SetActive(true);
    }

    if (fuzzyActive) {
      ApplyFuzzyModule();
    }
  }

  public void OnRoundResume() {
  }

  /// <summary>
  /// Clears the extra evade bonus at each round end, which also reapplies match data for the next
  /// round.
  /// </summary>
  public void OnRoundEnd() {
    ResetOnRound();
    ResetExtraChance();

    for (int i = 0; i < components.Count; i++) {
      components[i].OnRoundEnd();
    }
  }

  public void OnDown() {
    ResetOnRound();
    penaltyHandler.OnDown();
  }

  /// <summary>
  /// The constant is a percentage, scaled by 0.01 in GetEvadeChance; Apply refreshes match data
  /// afterwards.
  /// </summary>
  public void OnExtraEvadeChance() {
    extraEvadeChance = MonoSingleton<Constants>.instance._clanExtraEvadeChance;

    Apply(MonoSingleton<GameManager>.instance.matchType);
  }

  public void OnMegaPunchSeq() {
  }

  public void OnMegaPunchHit(Character hitter) {
  }

  /// <summary>
  /// Buff mega punches freeze only when they grant super armor; any other type clears queued
  /// commands and freezes for the whole mega punch.
  /// </summary>
  public void OnMegaPunchStart(Character sender, MegaPunchAttribute megapunch) {
    if (megapunch.megaPunchType == MegaPunchType.Buff) {
      if (megapunch.isSuperArmor) {
        Freeze(AiFreezeType.SuperArmor, sender);
      }
    }
    else {
      target.ClearQueuedCommands();
      Freeze(AiFreezeType.MegaPunch, sender);
    }

    SendEvent(AiEventType.MEGAPUNCH_START, sender, CommandID.Invalid);
  }

  public void OnMegaPunchEnd(Character sender) {
    ResetFreeze(AiFreezeType.MegaPunch, sender);
    SendEvent(AiEventType.MEGAPUNCH_END, sender, CommandID.Invalid);
  }

  public void OnMegaPunchStop(Character sender) {
    ResetFreeze(AiFreezeType.MegaPunch, sender);
    SendEvent(AiEventType.MEGAPUNCH_STOP, sender, CommandID.Invalid);
  }

  /// <summary>
  /// Rage flags feed the fuzzy case and are picked up at the next module choice.
  /// </summary>
  public void OnRage(Character boxer) {
    if (IsTarget(boxer)) {
      fuzzyCase.Rage = AiFuzzyValueBool.True;
    }
    else {
      fuzzyCase.RageOpponent = AiFuzzyValueBool.True;
    }
  }

  public void OnRageEnd(Character boxer) {
    if (IsTarget(boxer)) {
      fuzzyCase.Rage = AiFuzzyValueBool.False;
    }
    else {
      fuzzyCase.RageOpponent = AiFuzzyValueBool.False;
    }
  }

  /// <summary>
  /// For this boxer, groggy recovery is driven at groggyBreakRate per round second, so a rate of 4
  /// calls RecoveryGroggy every 0.25 s. The string form lets OnGroggyEnd stop it by name.
  /// </summary>
  public void OnGroggy(Character boxer) {
    if (boxer == target && newData != null) {
      int breakRate = newData.groggyBreakRate;
      if (breakRate > 0) {
        float interval = 1.0f / breakRate;
        StartCoroutine("RecoveryGroggy", interval);
      }
    }

    Freeze(AiFreezeType.Groggy, boxer);
    SendEvent(AiEventType.GROGGY, boxer, CommandID.Invalid);
  }

  /// <summary>
  /// StopCoroutine with a name only stops coroutines started with that name, matching OnGroggy.
  /// </summary>
  public void OnGroggyEnd(Character boxer) {
    if (boxer == target) {
      StopCoroutine("RecoveryGroggy");
    }

    ResetFreeze(AiFreezeType.Groggy, boxer);
    SendEvent(AiEventType.GROGGY_END, boxer, CommandID.Invalid);
  }

  /// <summary>
  /// Ignored while a period is already running; otherwise freezes with the opponent as sender and
  /// starts the SmartNantaTime countdown.
  /// </summary>
  public void OnDefensive() {
    if (defensiveLeftTime > 0) {
      return;
    }
    Freeze(AiFreezeType.Defensive, opponent);
    defensiveLeftTime = SmartNantaTime;
  }

  /// <summary>
  /// Clears the meter and timer, starts the cooldown that UpdateDefensive checks, and releases the
  /// freeze.
  /// </summary>
  public void OnDefensiveEnd() {
    ResetDefensive();
    defensiveCoolTime = Time.time + SmartNantaCoolTime;

    ResetFreeze(AiFreezeType.Defensive, opponent);
  }

  public void OnAttackBegin(Character hitter) {
    SendEvent(AiEventType.ATTACK, hitter, CommandID.Invalid);
  }

  public void OnAttackResult(Character hitter) {
    SendEvent(AiEventType.ATTACK_RESULT, hitter, CommandID.Invalid);
  }

  public void OnAttackEnd(Character hitter) {
    SendEvent(AiEventType.ATTACK_END, hitter, CommandID.Invalid);
  }

  public void OnAttackCancel(Character hitter, CommandID command) {
    SendEvent(AiEventType.ATTACK_CANCEL, hitter, command);
  }

  public void OnEvadeCancel(Character sender, CommandID command) {
    SendEvent(AiEventType.EVADE_CANCEL, sender, command);
  }

  /// <summary>
  /// An evade by the opponent raises the evade value and delays its decay.
  /// </summary>
  public void OnEvade(Character sender) {
    if (sender != target) {
      UpdateFuzzyEvade(fuzzyEvadeAdd);
      fuzzyEvadeUpdated = Time.time;
    }

    SendEvent(AiEventType.EVADE, sender, CommandID.Invalid);
  }

  public void OnBlock(AttackResult result) {
    SendEvent(AiEventType.BLOCK, result.target, CommandID.Invalid);
  }

  public void OnBlockBegin(Character sender) {
    SendEvent(AiEventType.BLOCK_BEGIN, sender, CommandID.Invalid);
  }

  public void OnBlockEnd(Character sender) {
    SendEvent(AiEventType.BLOCK_END, sender, CommandID.Invalid);
  }

  /// <summary>
  /// A broken block by the opponent during a defensive period ends that period early;
  /// OnBlockBrokenEnd releases the block break freeze when the boxer leaves BlockBroken.
  /// </summary>
  public void OnBlockBroken(Character sender) {
    if (sender != target && isDefensive) {
      OnDefensiveEnd();
    }

    Freeze(AiFreezeType.BlockBreak, sender);
    SendEvent(AiEventType.GUARD_BROKEN, sender, CommandID.Invalid);
  }

  void OnBlockBrokenEnd(Character sender) {
    ResetFreeze(AiFreezeType.BlockBreak, sender);
  }

  /// <summary>
  /// A hit on this boxer raises the fuzzy damage value and postpones its decay; OnDamaged does the
  /// same.
  /// </summary>
  public void OnHit(AttackResult result) {
    if (result.target == target) {
      float value = GameLogicFunc.CalcFuzzyDamageValue(result, target, fuzzyDamageAdd);
      UpdateFuzzyDamage(value);
      fuzzyDamageUpdated = Time.time;
    }
    SendEvent(AiEventType.HIT, result.hitter, CommandID.Invalid);
  }

  public void OnDamaged(AttackResult result) {
    if (result.target == target) {
      float value = GameLogicFunc.CalcFuzzyDamageValue(result, target, fuzzyDamageAdd);
      UpdateFuzzyDamage(value);
      fuzzyDamageUpdated = Time.time;
    }
    SendEvent(AiEventType.DAMAGE, result.hitter, CommandID.Invalid);
  }

  public void OnMiss(AttackResult result) {
    SendEvent(AiEventType.MISS, result.hitter, CommandID.Invalid);
  }

  public void OnDefiniteComboEnd() {
    var opponent = GameManager.GetOpponent(target);
    ResetFreeze(AiFreezeType.BlockBreak, opponent);
  }

  /// <summary>
  /// Uses the clinch attribute when the opponent is trying to clinch, otherwise the opponent's
  /// current attack, then adds the percentage bonus; a bonus of 10 adds 0.1.
  /// </summary>
  public float GetEvadeChance() {
    var opponent = GameManager.GetOpponent(target);

    float chance = 0;
    if (opponent != null) {
      bool clinchTry = opponent.CheckState(BoxerState.ClinchTry);
      if (clinchTry) {
        chance = evadeChances.Get(AttackAttributeTable.instance.clinchAttribute);
      }
      else {
        chance = evadeChances.Get(opponent.curAttack);
      }
    }

    return chance + extraEvadeChance * 0.01f;
  }

  /// <summary>
  /// While this boxer's attack is starting, returns the seconds left before the hit begins, minus
  /// the hit delay and the manager offset. For example, hit at 10.5, delay 0.2, offset 0.1, now
  /// 10.0 gives 0.2. Otherwise it returns float.MaxValue.
  /// </summary>
  public float GetCancelTime() {
    float cancelTime = float.MaxValue;
    if (target.CheckAttackState(AttackState.Begin)) {
      // 경직대기시간
      float delay = commandDelay.GetDelayTime(Marlboro.AI.CommandDelay.DelayType.Hit, 0f);
      float hitBeginTime = target.hitBeginTime - delay - MonoSingleton<AiManager>.instance.CancelTimeOffset;
      if (hitBeginTime > Time.time) {
        cancelTime = hitBeginTime - Time.time;
      }
    }

    return cancelTime;
  }

  public float GetCancelChance() {
    if (cancelChances == null) {
      return 0f;
    }
    return cancelChances.Get(target.curAttack);
  }

  /// <summary>
  /// True only for an attack that has begun against an opponent who is blocking or evading.
  /// </summary>
  public bool CanCancelAttack() {
    if (!target.CheckAttackState(AttackState.Begin)) {
      return false;
    }

    var opponent = GameManager.GetOpponent(target);

    if (!opponent.CheckState(BoxerState.Block) && !opponent.CheckState(BoxerState.Evade)) {
      return false;
    }

    return true;
  }

  public void OnClinchEnabled(Character sender) {
    Freeze(AiFreezeType.EnableClinch, sender);
    SendEvent(AiEventType.CLINCH_ENABLED, sender, CommandID.Invalid);
  }

  public void OnClinchDisabled(Character sender) {
    ResetFreeze(AiFreezeType.EnableClinch, sender);
    SendEvent(AiEventType.CLINCH_DISABLED, sender, CommandID.Invalid);
  }

  public void OnClinchBegin(Character hitter) {
    Freeze(AiFreezeType.Clinch, hitter);
    SendEvent(AiEventType.CLINCH_BEGIN, hitter, CommandID.Invalid);
  }

  /// <summary>
  /// Break-out recovery starts only when the opponent starts the clinch and the agent's GameObject
  /// is active, since Unity cannot start a coroutine on an inactive object.
  /// </summary>
  public void OnClinch(Character hitter) {
    if (hitter != target) {
      var breakRate = newData.clinchBreakRate;
      if (breakRate > 0) {
        float interval = 1.0f / breakRate;
        if (gameObject.activeSelf) {
          StartCoroutine("RecoveryClinch", interval);
        }
      }
    }

    Freeze(AiFreezeType.Clinching, hitter);
    SendEvent(AiEventType.CLINCH, hitter, CommandID.Invalid);
  }

  /// <summary>
  /// Releases both clinch freezes; the recovery coroutine is stopped by name when the opponent ends
  /// the clinch.
  /// </summary>
  public void OnClinchEnd(Character hitter) {
    ResetFreeze(AiFreezeType.Clinch, hitter);
    ResetFreeze(AiFreezeType.Clinching, hitter);
    SendEvent(AiEventType.CLINCH_END, hitter, CommandID.Invalid);

    if (hitter != target) {
      StopCoroutine("RecoveryClinch");
    }
  }

  /// <summary>
  /// Looks up the state being left and runs its exit handler, passing the boxer that changed.
  /// </summary>
  void OnBoxerStateChange(Character boxer, BoxerState prev, BoxerState cur) {
    if (stateExits != null) {
      BoxerFunc func = null;
      stateExits.TryGetValue(prev, out func);
      if (func != null) {
        func(boxer);
      }
    }
  }

  delegate void BoxerFunc(Character boxer);

  /// <summary>
  /// The buff's main ability name doubles as the freeze name; abilities with no freeze data leave
  /// the agent unaffected.
  /// </summary>
  void OnBuff(Character boxer, BuffItemData buff, bool active) {
    if (buff == null) {
      return;
    }

    var enumUtil = EnumUtil<SkillAbilityType>.Instance;
    var buffName = enumUtil.GetEnumString(buff.MainAbilityType);

    if (active) {
      Freeze(buffName, boxer);
    }
    else {
      ResetFreeze(buffName, boxer);
    }
  }

  /// <summary>
  /// Only super armor that comes from a mega punch freezes the agent.
  /// </summary>
  void OnSuperArmor(Character boxer, bool active, bool megapunch) {
    if (!megapunch) {
      return;
    }

    if (active) {
      Freeze(AiFreezeType.SuperArmor, boxer);
    }
    else {
      ResetFreeze(AiFreezeType.SuperArmor, boxer);
    }
  }

  public void OnDisableAttack(Character boxer) {
    Freeze(AiFreezeType.DisableAttack, boxer);
  }

  public void OnEnableAttack(Character boxer) {
    ResetFreeze(AiFreezeType.DisableAttack, boxer);
  }

  public void OnDisableWeaving(Character boxer) {
    Freeze(AiFreezeType.DisableWeaving, boxer);
  }

  public void OnEnableWeaving(Character boxer) {
    ResetFreeze(AiFreezeType.DisableWeaving, boxer);
  }
  #endregion

  #region Command Delay
  public void SetCommandDelay(MatchType matchType, int delayId) {
    commandDelay.Set(matchType, delayId);
  }

  public float GetDelayTime(Marlboro.InGame.BoxerState state, Marlboro.InGame.BoxerCommandType command) {
    return commandDelay.GetDelayTime(state, command, 0f);
  }

  /// <summary>
  /// Parses the boxer's state name; unknown names count as Idle, and a successful evade is reported
  /// as EvadeSuccess.
  /// </summary>
  public Marlboro.InGame.BoxerState GetBoxerState() {
    var name = target.stateName;
    EnumUtil<Marlboro.InGame.BoxerState> enumUtil = EnumUtil<Marlboro.InGame.BoxerState>.Instance;
    var state = Marlboro.InGame.BoxerState.Idle;
    if (enumUtil.IsDefined(name)) {
      state = enumUtil.Parse(name);
      if (state == Marlboro.InGame.BoxerState.Evade && target.isSuccessEvade) {
        state = Marlboro.InGame.BoxerState.EvadeSuccess;
      }
    }

    return state;
  }
  #endregion

  #region PlayData

  /// <summary>
  /// Collects the three helpers that take game play data, once, so Set and Reset can update them as
  /// a group.
  /// </summary>
  void InitPlayDataSet() {
    if (playDataSets == null) {
      playDataSets = new List<IPlayDataSet>();
      playDataSets.Add(evadeChances);
      playDataSets.Add(randomAttack);
      playDataSets.Add(cancelChances);
    }
  }

  /// <summary>
  /// After every set takes the play data, randomAttack also gets the boxer's skill items, which
  /// needs target and its skill system to exist.
  /// </summary>
  public void Set(GamePlayData data) {
    if (playDataSets != null) {
      foreach (var playDataSet in playDataSets) {
        playDataSet.Set(data);
      }
    }

    randomAttack.Set(target.skillSystem.GetAllSkillItem());
  }

  public void ResetPlayData() {
    (this as IPlayDataSet).Reset();
  }

  /// <summary>
  /// Explicit so the interface reset is reachable only through the interface or ResetPlayData.
  /// </summary>
  void IPlayDataSet.Reset() {
    if (playDataSets != null) {
      foreach (var playDataSet in playDataSets) {
        playDataSet.Reset();
      }
    }
  }

  /// <summary>
  /// The sender decides whether the boxer or opponent variant of the stamina freeze applies.
  /// </summary>
  public void OnStaminaWarning(Character sender, bool active) {
    if (active) {
      Freeze(AiFreezeType.StaminaWarning, sender);
    }
    else {
      ResetFreeze(AiFreezeType.StaminaWarning, sender);
    }
  }
  #endregion
}
