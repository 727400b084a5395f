/*
 * Keeps a case-insensitive registry of USSequencer children and plays them for fights, intros,
 * break time, results and award screens. Names not yet registered are loaded from Resources on
 * demand. Playing sequences are tracked by their Unity tag, so starting one stops whatever holds
 * that tag. Before each play, shared sequences get their "Player"/"Enemy" timeline containers and
 * hit-effect events bound to the given characters. Finish and stop callbacks clear tracking, run
 * per-name callbacks and hand the game camera back unless a camera-driving sequence still plays.
 * Init must run first, since it builds the path table and the attack-result finder table.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using WellFired;
using Champion;
using Champion.SceneManagement;
using Marlboro.Constants;
using Marlboro.Xml;
using Random = UnityEngine.Random;
using Champion.Util;

public class SequenceManager : MonoSingleton<SequenceManager>, IPreload
{
    /// <summary>
    /// Layer keys are compared with USSequencer.tag, because playingList is keyed by each
    /// sequence's tag.
    /// </summary>
    public static readonly string LayerNameMiss = "Miss";
    public static readonly string LayerNameBlockBreak = "BlockBreak";
    public static readonly string LayerNameGroggyWarning = "StateGroggyWarning";

    public GameObject[] AffectedObjectList;	//CClist에 있는 게임오브젝트 중 시퀀서 사용 오브젝트는 여기 추가

    public string[] pcIntros;
    public string[] npcIntros;

    [HideInInspector]
    public bool _ApplyEnemy = false;

    /// <summary>
    /// Names that GetSequence failed to find or load. Later lookups of these names return null at
    /// once instead of hitting Resources again. This set compares names case-sensitively, unlike
    /// the sequences table.
    /// </summary>
    private HashSet<string> unavailables = new HashSet<string>();
    /// <summary>
    /// Full hierarchy path to Transform, built from AffectedObjectList and used by
    /// CheckAffectedObjects to bind timeline containers whose AffectedObject is empty.
    /// </summary>
    private Dictionary<string, Transform> AffectedObjectTable = new Dictionary<string, Transform>();
    /// <summary>
    /// Names of sequences created by Load, so RemoveRuntimeSequence can destroy exactly those and
    /// leave scene-authored children in place.
    /// </summary>
    private HashSet<string> RuntimeSequencers = new HashSet<string>();

    public static float PreviewSkipTime { get { return 1f; } }
    public static float DefaultPlaybackRate { get { return 1f; } }

    /// <summary>
    /// A name is shared when it has neither "_PC" nor "_NPC" in it. For example "Hit" is shared
    /// while "Hit_PC" and "Hit_NPC" are not. Only shared sequences get their Player/Enemy
    /// containers rebound per play.
    /// </summary>
    public static bool IsShare(string sequenceName)
    {
        return !sequenceName.Contains("_PC") && !sequenceName.Contains("_NPC");
    }

    /// <summary>
    /// True while anything is tracked in playingList, even if its sequencer is paused. False when
    /// there is no instance.
    /// </summary>
    public static bool isPlaying { get { return instance != null && instance.playingList.Count > 0; } }
    public bool paused { get; protected set; }
    public bool isDone { get; private set; }

    /// <summary>
    /// Finder signature used by _AttackResultSequences; each finder turns an attack result into a
    /// sequence or null.
    /// </summary>
    delegate USSequencer FindFunc(AttackResult result);
    private Dictionary<AttackResultType, FindFunc> _AttackResultSequences = new Dictionary<AttackResultType, FindFunc>();

    [HideInInspector]
    public float _CameraResetTime = 0.2f;
    [HideInInspector]
    public float _CameraResetTimeOnDown = 0.4f;
    private float CameraResetTime { get { return _CameraResetTime; } }
    private float CameraResetTimeOnDown { get { return _CameraResetTimeOnDown; } }

    private float? _GroggyCameraZoomFov;
    /// <summary>
    /// Read from the constant table on first use and cached for the life of the instance.
    /// </summary>
    private float GroggyCameraZoomFov
    {
        get
        {
            if (_GroggyCameraZoomFov == null) _GroggyCameraZoomFov = (float)ConstantTable.Instance.Get(ConstantsType.GROGGY_CAMERA_ZOOM_FOV);
            return _GroggyCameraZoomFov.Value;
        }
    }
    private float GroggyCameraZoomTime { get { return 1f; } }
    private bool isGroggyZoom;


    /// <summary>
    /// Primary registry keyed by GameObject name. OrdinalIgnoreCase makes "hit_pc" and "Hit_PC" the
    /// same key.
    /// </summary>
    private Dictionary<string, USSequencer> sequences = new Dictionary<string, USSequencer>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Per-sequence caches filled once in Add, so SetEventTargets does not search the hierarchy on
    /// every play.
    /// </summary>
    private Dictionary<USSequencer, USSpawnHitEffectEvent[]> hitEvents = new Dictionary<USSequencer, USSpawnHitEffectEvent[]>();
    private Dictionary<USSequencer, USTimelineContainer> mainTargets = new Dictionary<USSequencer, USTimelineContainer>();
    private Dictionary<USSequencer, USTimelineContainer> subTargets = new Dictionary<USSequencer, USTimelineContainer>();
    /// <summary>
    /// Tag to the sequence currently holding that tag. Only one sequence per tag can be tracked at
    /// a time.
    /// </summary>
    private Dictionary<string, USSequencer> playingList = new Dictionary<string, USSequencer>();
    /// <summary>
    /// Sequences stopped from OnPlaybackFinished. OnPlaybackStopped uses this to ignore the stop
    /// event that its own _Stop call raises.
    /// </summary>
    private HashSet<USSequencer> finishedList = new HashSet<USSequencer>();
    private HashSet<CommandID> ignoreCommands = new HashSet<CommandID>();
    /// <summary>
    /// One finish callback per sequence name, replaced on every play, so passing null clears a
    /// callback left by an earlier play.
    /// </summary>
    private Dictionary<string, USSequencer.PlaybackDelegate> PlaybackFinished = new Dictionary<string, USSequencer.PlaybackDelegate>();
    /// <summary>
    /// Sequences with a timeline container for the game camera transform. While any of them is
    /// tracked, ResetGameCamera does not reset the camera.
    /// </summary>
    private HashSet<USSequencer> gameCameraSequences = new HashSet<USSequencer>();

    public bool IsExist(string sequenceName)
    {
        if (string.IsNullOrEmpty(sequenceName))
            return false;

        return sequences.ContainsKey(sequenceName);
    }

    /// <summary>
    /// Checks the exact name first, then every candidate built by GetSequenceName for the boxer and
    /// side. Only registered names count; nothing is loaded here.
    /// </summary>
    public bool IsExist(string sequenceName, Character boxer, SideType side)
    {
        if (string.IsNullOrEmpty(sequenceName))
            return false;

        if (sequences.ContainsKey(sequenceName))
            return true;

        if (boxer != null)
        {
            string[] sequenceNames = GetSequenceName(sequenceName, boxer, side);
            for (int i = 0; i < sequenceNames.Length; i++)
            {
                if (sequences.ContainsKey(sequenceNames[i]))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the running state of the first tracked sequence whose name matches
    /// case-insensitively. A tracked but paused sequence can therefore report false.
    /// </summary>
    public bool IsPlaying(string sequenceName)
    {
        if (string.IsNullOrEmpty(sequenceName))
            return false;

        foreach (USSequencer sequence in playingList.Values)
        {
            if (sequence != null && sequence.name.Equals(sequenceName, StringComparison.OrdinalIgnoreCase))
                return sequence.IsPlaying;
        }
        return false;
    }

    /// <summary>
    /// Only checks that the tag is tracked, not that the sequencer is actually advancing.
    /// </summary>
    public bool IsPlayingLayer(string layerName)
    {
        USSequencer sequence = null;
        playingList.TryGetValue(layerName, out sequence);
        return sequence != null;
    }

    /// <summary>
    /// GetSequence may load the prefab, so asking for a duration can register a new sequence.
    /// Unknown names give 0.
    /// </summary>
    public float GetDuration(string sequenceName)
    {
        USSequencer seq = GetSequence(sequenceName);
        return seq != null ? seq.Duration : 0f;
    }

    public bool IsPlayingGameCamera()
    {
        foreach (USSequencer sequence in playingList.Values)
        {
            if (gameCameraSequences.Contains(sequence))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Picks a uniform index in [0, Length); the int overload of Random.Range excludes the upper
    /// bound. Null or empty lists give null, which GetSequence turns into a null sequence.
    /// </summary>
    private string RandomSequencer(string[] lists)
    {
        if (lists == null || lists.Length == 0) return null;

        int index = UnityEngine.Random.Range(0, lists.Length);
        return lists[index];
    }

    /// <summary>
    /// The path table must be built before UpdateSequenceList, because Add calls
    /// CheckAffectedObjects, which reads it.
    /// </summary>
    public override void Init()
    {
        base.Init();

        UpdateAffectedObjectTable();
        UpdateSequenceList();

        // Runs "Dummy" through the full _Play path once and then stops everything, so it ends
        // inactive and untracked.
        USSequencer seq = GetSequence("Dummy");
        if (seq != null)
        {
            _Play(seq, null, null);
            Stop();
        }

        // Commands that OnPlayerCommand ignores, so they never cut short Miss, BlockBreak or
        // GroggyWarning sequences.
        ignoreCommands.Add(CommandID.Evade_L);
        ignoreCommands.Add(CommandID.Evade_R);
        ignoreCommands.Add(CommandID.Block);
        ignoreCommands.Add(CommandID.Idle);
        ignoreCommands.Add(CommandID.Invalid);

        // PerfectBlock shares the block finder and Damaged shares the hit finder. Result types not
        // listed here give no sequence unless the result is a down.
        _AttackResultSequences.Add(AttackResultType.Miss, GetMissSequence);
        _AttackResultSequences.Add(AttackResultType.Block, GetBlockSequence);
        _AttackResultSequences.Add(AttackResultType.PerfectBlock, GetBlockSequence);
        _AttackResultSequences.Add(AttackResultType.BlockBreak, GetBlockBreakSequence);
        _AttackResultSequences.Add(AttackResultType.Hit, GetHitSequence);
        _AttackResultSequences.Add(AttackResultType.Damaged, GetHitSequence);

        // Set last, so isDone is only true once both tables and the registry are ready.
        isDone = true;
    }

    public override void OnReset()
    {
        USSequencerUtils.Reset();
    }

    /// <summary>
    /// Rebuilds all per-sequence tables from the current children. Runtime-loaded children are
    /// included, since Load attaches them under this transform.
    /// </summary>
    public void UpdateSequenceList()
    {
        sequences.Clear();
        hitEvents.Clear();
        mainTargets.Clear();
        subTargets.Clear();
        gameCameraSequences.Clear();

        foreach (USSequencer USSequencer in GetComponentsInChildren<USSequencer>())
        {
            Add(USSequencer);
        }

        // With true, every registered sequence is stopped and deactivated, not only tracked ones.
        ApplyDeactiveSequences(true);
    }

    /// <summary>
    /// Duplicate names are skipped, so for two children with the same name the first one found
    /// wins. The case-insensitive comparer also treats names differing only in case as duplicates.
    /// </summary>
    void Add(USSequencer seq)
    {
        if (sequences.ContainsKey(seq.name))
            return;

        sequences.Add(seq.name, seq);
        hitEvents.Add(seq, seq.GetComponentsInChildren<USSpawnHitEffectEvent>());

        // The camera check only works if GameCamera is available when Add runs. A sequence added
        // earlier is not marked as camera-driving.
        Transform gameCamera = GameCamera.available ? GameCamera.instance.cameraTM : null;
        if (gameCamera != null && seq.HasTimelineContainerFor(gameCamera))
            gameCameraSequences.Add(seq);

        // Only shared sequences get swappable targets, since their "Player"/"Enemy" containers are
        // rebound to whichever characters are passed to each play.
        if (IsShare(seq.name))
        {
            USTimelineContainer container = USSequencerUtils.FindByAffectedObjectName(seq, "Player");
            if (container != null)
            {
                mainTargets.Add(seq, container);
            }

            container = USSequencerUtils.FindByAffectedObjectName(seq, "Enemy");
            if (container != null)
            {
                subTargets.Add(seq, container);
            }
        }

        // Subscribed once per registration; Add returns early for duplicates, so a name is never
        // subscribed twice.
        seq.PlaybackStopped += OnPlaybackStopped;

        CheckAffectedObjects(seq);
    }

    /// <summary>
    /// Fills only containers whose AffectedObject is still null, matching AffectedObjectPath
    /// exactly against full hierarchy paths. Containers with no match stay unbound.
    /// </summary>
    void CheckAffectedObjects(USSequencer seq)
    {
        if (seq == null || seq.TimelineContainers == null)
            return;

        for (int i = 0; i < seq.TimelineContainers.Length; i++)
        {
            USTimelineContainer container = seq.TimelineContainers[i];

            if (container == null || container.AffectedObject != null)
                continue;

            Transform tm = null;
            AffectedObjectTable.TryGetValue(container.AffectedObjectPath, out tm);

            if (tm != null)
            {
                container.AffectedObject = tm;
            }
        }
    }

    /// <summary>
    /// With false, only tracked sequences are stopped and playingList is cleared.
    /// </summary>
    public void ApplyDeactiveSequences(bool isAll)
    {
        if (isAll)
        {
            foreach (var sequence in sequences.Values)
                _Stop(sequence);
        }
        else
        {
            Stop();
        }
    }

    /// <summary>
    /// Resolves through side and PC/NPC name candidates and leaves the result inactive by default.
    /// Null results are ignored by SetActive.
    /// </summary>
    public USSequencer LoadSequence(string prefix, Character boxer, SideType side, bool isActive = false)
    {
        USSequencer sequence = FindSequence(prefix, boxer, side);
        SetActive(sequence, isActive);
        return sequence;
    }

    /// <summary>
    /// isDone stays false while the listed sequences load, so callers polling it wait for the whole
    /// batch.
    /// </summary>
    public void Preload(PreloadData data)
    {
        isDone = false;

        foreach (string sequenceName in data.sequences)
            Preload(sequenceName);

        isDone = true;
    }

    /// <summary>
    /// Only names not yet registered are preloaded. GetSequence then loads and registers the
    /// prefab, IPreloadable events add effect names to a fresh PreloadData, and each effect is
    /// loaded asynchronously or synchronously per Configuration.useLoadAsync.
    /// </summary>
    public void Preload(string sequenceName)
    {
        if (IsExist(sequenceName))
            return;

        USSequencer sequence = GetSequence(sequenceName);
        if (sequence == null)
            return;

        PreloadData preloadData = new PreloadData();
        USEventBase[] events = sequence.GetComponentsInChildren<USEventBase>();
        if (events != null)
        {
            foreach (USEventBase evt in events)
            {
                IPreloadable preloadable = evt as IPreloadable;
                if (preloadable != null)
                {
                    preloadable.Compile(null, preloadData);
                }
            }
        }

        foreach (string effect in preloadData.effects)
        {
            if (Configuration.useLoadAsync)
                ResourceManager.LoadAsync(effect, null);
            else
                ResourceManager.Load<GameObject>(effect, null);
        }

        // Loaded sequences are left inactive until _Play activates them.
        SetActive(sequence, false);
    }

    public void Preload(string sequenceName, Character boxer, SideType side)
    {
        USSequencer sequence = FindSequence(sequenceName, boxer, side);
        SetActive(sequence, false);
    }

    /// <summary>
    /// Destroys every sequence created by Load and removes it from the lookup tables.
    /// Scene-authored children are kept.
    /// </summary>
    public void RemoveRuntimeSequence()
    {
        if (RuntimeSequencers.Count == 0)
            return;

        using (HashSet<string>.Enumerator iter = RuntimeSequencers.GetEnumerator())
        {
            while (iter.MoveNext())
            {
                USSequencer USSequencer = null;
                if (sequences.TryGetValue(iter.Current, out USSequencer))
                {
                    hitEvents.Remove(USSequencer);
                    gameCameraSequences.Remove(USSequencer);
                    mainTargets.Remove(USSequencer);
                    subTargets.Remove(USSequencer);
                    sequences.Remove(iter.Current);
                    GameObjectUtils.SafeDestroy(USSequencer.gameObject);
                }
            }
        }
        RuntimeSequencers.Clear();
    }

    /// <summary>
    /// Down results always use the hit finder whatever their type. Other results go through the
    /// table built in Init, so this returns null before Init has run.
    /// </summary>
    USSequencer FindSequence(AttackResult result)
    {
        FindFunc _findSequenceFunc = null;
        if (result.isDown == true)
        {
            _findSequenceFunc = GetHitSequence;
        }
        else
        {
            _AttackResultSequences.TryGetValue(result.type, out _findSequenceFunc);
        }

        if (_findSequenceFunc != null)
            return _findSequenceFunc(result);

        return null;
    }

    /// <summary>
    /// Candidates are tried in order "prefix_PC|NPC_suffix", "prefix_PC|NPC", then "prefix". For
    /// example prefix "BreakTime_Select_Cure", an NPC and suffix "A" try
    /// "BreakTime_Select_Cure_NPC_A", "BreakTime_Select_Cure_NPC" and "BreakTime_Select_Cure". With
    /// an empty suffix, the first candidate ends in an underscore.
    /// </summary>
    public USSequencer FindSequence(string prefix, Character boxer, string suffix = "")
    {
        string characterType = GameManager.IsPlayer(boxer) ? "PC" : "NPC";
        string[] formats = new string[] { "{0}_{1}_{2}", "{0}_{1}", "{0}" };
        foreach (var format in formats)
        {
            string sequenceName = string.Format(format, prefix, characterType, suffix);
            USSequencer sequence = GetSequence(sequenceName);
            if (sequence != null)
                return sequence;
        }
        return null;
    }

    public static string[] GetSequenceName(string prefix, Character target, SideType side = SideType.Invalid)
    {
        bool pc = GameManager.IsPlayer(target);
        return GetSequenceName(prefix, pc, side);
    }

    /// <summary>
    /// Builds candidates from most to least specific. For a PC with a valid side whose name is S
    /// and prefix "Hit", the result is Hit_S_PC, Hit_PC, Hit_S, Hit. With SideType.Invalid it is
    /// only Hit_PC, Hit.
    /// </summary>
    public static string[] GetSequenceName(string prefix, bool pc, SideType side)
    {
        List<string> sequenceNames = new List<string>();
        string sideName = GameManager.GetSideName(side);
        string type = pc ? "PC" : "NPC";

        if (side != SideType.Invalid)
            sequenceNames.Add(string.Format("{0}_{1}_{2}", prefix, sideName, type));

        sequenceNames.Add(string.Format("{0}_{1}", prefix, type));

        if (side != SideType.Invalid)
            sequenceNames.Add(string.Format("{0}_{1}", prefix, sideName));

        sequenceNames.Add(prefix);
        return sequenceNames.ToArray();
    }

    /// <summary>
    /// The first candidate that resolves wins. Each GetSequence call may try a Resources load and,
    /// on failure, record that name as unavailable.
    /// </summary>
    USSequencer FindSequence(string prefix, Character boxer, SideType side)
    {
        string[] sequenceNames = GetSequenceName(prefix, boxer, side);
        foreach (var name in sequenceNames)
        {
            USSequencer sequence = GetSequence(name);
            if (sequence != null)
               return sequence;
        }
        return null;
    }

    /// <summary>
    /// Looks in the registry first, then tries a load. Null or empty names return null without
    /// touching either cache.
    /// </summary>
    public USSequencer GetSequence(string seqName)
    {
        USSequencer sequence = null;
        if (!string.IsNullOrEmpty(seqName))
        {
            if (unavailables.Contains(seqName))
                return null;

            if (!sequences.TryGetValue(seqName, out sequence))
            {
                sequence = Load(seqName);

                if (sequence == null)
                    unavailables.Add(seqName);
            }
        }

        return sequence;
    }

    /// <summary>
    /// The prefab path repeats the name as folder and file, e.g. "Hit_PC" loads
    /// "prefabs/sequences/Hit_PC/Hit_PC". The instance is renamed to the requested name so registry
    /// keys and GameObject names agree.
    /// </summary>
    public USSequencer Load(string sequenceName)
    {
        GameObject prefab = Resources.Load(string.Format("prefabs/sequences/{0}/{0}", sequenceName), typeof(GameObject)) as GameObject;
        if (prefab == null)
            return null;

        USSequencer seq = GameObjectUtils.AttatchObject<USSequencer>(transform, prefab);
        if (seq == null)
            return null;

        seq.name = sequenceName;
        RuntimeSequencers.Add(sequenceName);

        Add(seq);
        return seq;
    }

    /// <summary>
    /// When _ApplyEnemy is off, only hits by the player produce a sequence. The current attack is
    /// preferred over the previous one.
    /// </summary>
    USSequencer GetHitSequence(AttackResult result)
    {
        if (!_ApplyEnemy && !GameManager.IsPlayer(result.hitter))
            return null;

        AttackAttribute attack = result.hitter.curAttack != null ? result.hitter.curAttack : result.hitter.prevAttack;

        string seqName = attack.GetSequenceName(result);

        // When the attack gives no name, the table entry with the same attack type and side is
        // asked instead.
        if (String.IsNullOrEmpty(seqName))
        {
            AttackAttribute nottableAttack = AttackAttributeTable.instance.Find(attack.type, attack.side);
            if (nottableAttack != null)
            {
                seqName = nottableAttack.GetSequenceName(result);
            }
        }

        return GetSequence(seqName);
    }

    USSequencer GetBlockSequence(AttackResult result)
    {
        if (!_ApplyEnemy && !GameManager.IsPlayer(result.hitter))
            return null;

        // The name is "<result type>_<attack type>", so a perfect block looks for names starting
        // with "PerfectBlock_" rather than "Block_". The candidates are then expanded by the
        // hitter's current side and PC/NPC.
        string type = result.type.ToString();

        AttackAttribute attack = result.hitter.curAttack;
        if (attack == null)
        {
            attack = result.hitter.prevAttack;
            if (attack == null)
                return null;
        }

        string format = string.Format("{0}_{1}", type, attack.type.ToString());
        return FindSequence(format, result.hitter, result.hitter.curSide);
    }

    USSequencer GetBlockBreakSequence(AttackResult result)
    {
        if (!_ApplyEnemy && !GameManager.IsPlayer(result.hitter))
            return null;

        string type = result.type.ToString();
        return FindSequence(type, result.hitter, result.hitter.curSide);
    }

    /// <summary>
    /// This finder returns null when _ApplyEnemy is off and the hitter is the player. It also needs
    /// a current attack, since the name is "Miss_&lt;attack type&gt;".
    /// </summary>
    USSequencer GetMissSequence(AttackResult result)
    {
        if (!_ApplyEnemy && GameManager.IsPlayer(result.hitter))
            return null;

        if (result.hitter.curAttack == null)
            return null;

        string attackTypeName = result.hitter.curAttack.type.ToString();

        string sequenceName = string.Format("{0}_{1}", result.type.ToString(), attackTypeName);
        return FindSequence(sequenceName, result.hitter, result.hitter.curSide);
    }

    /// <summary>
    /// Uses the exact name "Miss_Clinch_PC" or "Miss_Clinch_NPC" with no side fallback.
    /// </summary>
    USSequencer GetClinchMissSequence(AttackResult result)
    {
        string sequenceName = string.Format("Miss_Clinch_{0}", GameManager.IsPlayer(result.hitter) ? "PC" : "NPC");
        return GetSequence(sequenceName);
    }

    /// <summary>
    /// Attack sequences start PreviewSkipTime (1 second) into the timeline. An empty string means
    /// nothing was found.
    /// </summary>
    public string Play(AttackResult result)
    {
        USSequencer sequence = FindSequence(result);
        if (sequence == null)
            return string.Empty;

        _Play(sequence, result.hitter, result.target, PreviewSkipTime, DefaultPlaybackRate);
        return sequence.name;
    }

    public void PlayToClinchMiss(AttackResult result)
    {
        USSequencer sequence = GetClinchMissSequence(result);
        if (sequence == null)
            return;

        _Play(sequence, result.hitter, result.target, PreviewSkipTime, DefaultPlaybackRate);
    }

    /// <summary>
    /// Same steps as _Play, except Play is only called when the sequence is at time 0 and not
    /// already playing. With a positive skipTimeline the sequence is left positioned at that time
    /// and tracked without Play being called here.
    /// </summary>
    public string PlayToSkillPreview(string sequenceName, Character main, Character sub, float skipTimeline, float playbackRate, PlayMode mode = PlayMode.StopSameLayer, USSequencer.PlaybackDelegate onFinished = null)
    {
        USSequencer sequence = GetSequence(sequenceName);
        if (sequence == null)
            return string.Empty;

        if (mode == PlayMode.StopAll)
        {
            Stop();
        }
        else
        {
            Stop(sequence.tag);
        }

        SetActive(sequence, true);

        if (sequence.RunningTime > 0f)
            sequence.Stop();

        SetEventTargets(sequence, main, sub);

        sequence.SetPlaybackRate(playbackRate);
        sequence.SkipTimelineTo(skipTimeline);
        sequence.RunningTime = skipTimeline;

        PlaybackFinished[sequence.name] = onFinished;
        sequence.PlaybackFinished = OnPlaybackFinished;

        if (sequence.RunningTime <= 0 && !sequence.IsPlaying)
            sequence.Play();

        playingList[sequence.tag] = sequence;

        if (finishedList.Contains(sequence))
            finishedList.Remove(sequence);

        if (gameCameraSequences.Contains(sequence))
            GameCamera.instance.StopReset();

        return sequence.name;
    }

    public string Play(string sequenceName, Character main, Character sub, float skipTimeline, float playbackRate, PlayMode mode = PlayMode.StopSameLayer, USSequencer.PlaybackDelegate onFinished = null)
    {
        USSequencer sequence = GetSequence(sequenceName);
        if (sequence == null)
            return string.Empty;

        _Play(sequence, main, sub, skipTimeline, playbackRate, mode, onFinished);
        return sequence.name;
    }

    /// <summary>
    /// Resolves with the hitter's current side, stops every layer, and starts 1 second in.
    /// </summary>
    public string Play(string sequenceName, Character hitter, Character target, USSequencer.PlaybackDelegate onFinished = null)
    {
        USSequencer sequence = FindSequence(sequenceName, hitter, hitter.curSide);
        if (sequence == null)
            return string.Empty;

        _Play(sequence, hitter, target, PreviewSkipTime, DefaultPlaybackRate, PlayMode.StopAll, onFinished);
        return sequence.name;
    }

    void _Play(USSequencer seq, Character mainTarget, Character subTarget)
    {
        _Play(seq, mainTarget, subTarget, 0f, DefaultPlaybackRate);
    }

    /// <summary>
    /// The layer is stopped before activation. If this same sequence already held its tag, it is
    /// deactivated and then reactivated. A sequence with RunningTime above zero is stopped first so
    /// the skip starts from a clean state.
    /// </summary>
    void _Play(USSequencer seq, Character mainTarget, Character subTarget, float skipTimeline, float playbackRate, PlayMode mode = PlayMode.StopSameLayer, USSequencer.PlaybackDelegate onFinished = null)
    {
        if (seq == null)
            return;

        if (mode == PlayMode.StopAll)
        {
            Stop();
        }
        else
        {
            Stop(seq.tag);
        }

        SetActive(seq, true);

        if (seq.RunningTime > 0f)
            seq.Stop();

        // Targets are bound before Play, so the first frame already drives the right characters.
        SetEventTargets(seq, mainTarget, subTarget);

        seq.SetPlaybackRate(playbackRate);
        seq.SkipTimelineTo(skipTimeline);
        seq.RunningTime = skipTimeline;

        // Every play installs OnPlaybackFinished, which ends tracking and then forwards to the
        // per-name callback stored here.
        PlaybackFinished[seq.name] = onFinished;
        seq.PlaybackFinished = OnPlaybackFinished;

        seq.Play();

        playingList[seq.tag] = seq;

        // Clearing the finished mark means a later stop of this play is handled by
        // OnPlaybackStopped as a real stop.
        if (finishedList.Contains(seq))
            finishedList.Remove(seq);

        // Camera-driving sequences cancel any pending camera reset.
        if (gameCameraSequences.Contains(seq))
            GameCamera.instance.StopReset();
    }

    /// <summary>
    /// Looping sequences are paused before Stop. _Stop never touches playingList, so callers remove
    /// the tracking entry themselves.
    /// </summary>
    void _Stop(USSequencer seq)
    {
        if (seq == null)
            return;

        if (seq.IsLopping)
            seq.Pause();

        seq.Stop();
        SetActive(seq, false);
    }

    /// <summary>
    /// Both the component and its GameObject are toggled, so an inactive sequence neither updates
    /// nor shows.
    /// </summary>
    void SetActive(USSequencer seq, bool active)
    {
        if (seq == null)
            return;

        seq.enabled = active;
        seq.gameObject.SetActive(active);
    }

    /// <summary>
    /// Iterates over a copy of the tracked sequences, so changes to playingList during the calls do
    /// not disturb the loop.
    /// </summary>
    public void Pause()
    {
        if (playingList != null && playingList.Count > 0)
        {
            USSequencer[] arrayList = new USSequencer[playingList.Count];
            playingList.Values.CopyTo(arrayList, 0);

            for(int i = 0; i < arrayList.Length; i++)
            {
                arrayList[i].Pause();
            }
        }
        paused = true;
    }

    public void Resume()
    {
        if (playingList != null && playingList.Count > 0)
        {
            USSequencer[] arrayList = new USSequencer[playingList.Count];
            playingList.Values.CopyTo(arrayList, 0);
            for (int i = 0; i < arrayList.Length; i++)
            {
                arrayList[i].Play();
            }
        }
        paused = false;
    }

    /// <summary>
    /// Rewinds and stops tracked sequences but leaves them in playingList and active.
    /// </summary>
    public void Rewaind()
    {
        foreach (USSequencer seq in playingList.Values)
        {
            seq.SetPlaybackTime(0);
            seq.Stop();
        }
        paused = false;
    }

    public void Stop(string layer)
    {
        USSequencer seq = null;
        if (!playingList.TryGetValue(layer, out seq))
            return;

        playingList.Remove(layer);
        _Stop(seq);
    }

    /// <summary>
    /// The list is copied and cleared before stopping. Any stop handler that reads playingList
    /// during these calls sees it already empty, so IsPlayingGameCamera reports false.
    /// </summary>
    public void Stop()
    {
        USSequencer[] seqArray = playingList.Values.ToArray();
        playingList.Clear();
        foreach (USSequencer seq in seqArray)
        {
            _Stop(seq);
        }
    }

    /// <summary>
    /// Takes a fraction of each sequence's length. For example 0.5 on a 4-second sequence seeks to
    /// 2 seconds.
    /// </summary>
    public void SetPlaybackTime(float duration)
    {
        foreach (USSequencer seq in playingList.Values)
        {
            seq.SetPlaybackTime(duration * seq.Duration);
        }
    }

    /// <summary>
    /// An empty layer applies the rate to every tracked sequence; otherwise only to the sequence
    /// whose tag matches.
    /// </summary>
    public void SetPlaybackRate(float playbackRate, string layer = "")
    {
        foreach (USSequencer seq in playingList.Values)
        {
            if (!string.IsNullOrEmpty(layer) && seq.tag != layer)
                continue;

            seq.SetPlaybackRate(playbackRate);
        }
    }

    public void DeactiveGameCamera()
    {
        if (GameCamera.instance == null)
            return;

        GameCamera.instance.enabled = false;
        GameCamera.instance.isFollowing = false;
    }

    public void ResetGameCamera()
    {
        ResetGameCamera(CameraResetTime);
    }

    /// <summary>
    /// The camera is only reset when no tracked sequence drives it. The groggy zoom is restarted
    /// afterwards whenever it is on, so a reset does not drop it.
    /// </summary>
    public void ResetGameCamera(float duration)
    {
        if (GameCamera.instance == null)
            return;

        if (!IsPlayingGameCamera())
            GameCamera.instance.Reset(duration);

        if (isGroggyZoom)
            GameCamera.instance.StartCameraZoom(GroggyCameraZoomFov, GroggyCameraZoomTime);
    }

    /// <summary>
    /// Only shared sequences have entries in mainTargets and subTargets. A null character leaves
    /// the previous binding in place, while hit-effect events always receive both values, nulls
    /// included.
    /// </summary>
    void SetEventTargets(USSequencer seq, Character mainTarget, Character subTarget)
    {
        USTimelineContainer container = null;
        if (mainTarget != null && mainTargets.TryGetValue(seq, out container))
        {
            container.AffectedObject = mainTarget.transform;
        }

        if (subTarget != null && subTargets.TryGetValue(seq, out container))
        {
            container.AffectedObject = subTarget.transform;
        }

        USSpawnHitEffectEvent[] events;
        if (hitEvents.TryGetValue(seq, out events))
        {
            foreach (USSpawnHitEffectEvent hitEvt in events)
            {
                hitEvt.SetTargets(mainTarget, subTarget);
            }
        }
    }

    /// <summary>
    /// The intro name comes from the background data, plus "_&lt;suffix&gt;" when StaffManager
    /// gives a non-empty suffix. If nothing resolves, the chain skips straight to the player intro.
    /// </summary>
    void PlayRoundIntroStage()
    {
        USSequencer seq = null;
        BackgroundData backgroundData = GameManager.instance.sceneManager.GetBackgroundData();

        if (backgroundData != null)
        {
            string intro = backgroundData.GetRandomIntro();
            StaffManager staff = StaffManager.instance;
            string suffix = staff.GetRinggirlSuffix();

            if (!string.IsNullOrEmpty(suffix))
                intro = string.Format("{0}_{1}", intro, suffix);

            seq = GetSequence(intro);
        }

        if (seq == null)
        {
            PlayRoundIntroPlayer(null);
            return;
        }

        ResetGameCamera(0f);
        // Chain: stage intro, then player intro, then NPC intro, then
        // GameManager.IntroNpcContinue. Each end handler starts the next step, and a missing
        // sequence at any step jumps to the following one.
        _Play(seq, GameManager.player, GameManager.enemy, 0, DefaultPlaybackRate, PlayMode.StopAll, this.OnRoundIntroStageEnd);
    }

    public void PlayRoundIntroPlayer(USSequencer seq)
    {
        string sequenceName = RandomSequencer(pcIntros);
        USSequencer intro = GetSequence(sequenceName);
        if (intro == null)
        {
            this.PlayRoundIntroNPC(null);
            return;
        }

        ResetGameCamera(0f);
        _Play(intro, GameManager.player, null, 0, DefaultPlaybackRate, PlayMode.StopAll, this.OnRoundIntroPlayerEnd);
    }

    /// <summary>
    /// npcIntroSequenceList starts as null here, so the random pick comes from npcIntros.
    /// </summary>
    public void PlayRoundIntroNPC(USSequencer seq)
    {
        string[] npcIntroSequenceList = null;

        if (npcIntroSequenceList == null || npcIntroSequenceList.Length == 0)
        {
            npcIntroSequenceList = npcIntros;
        }

        string sequenceName = RandomSequencer(npcIntroSequenceList);
        USSequencer intro = GetSequence(sequenceName);
        if (intro == null)
        {
            this.OnRoundIntroNpcEnd(null);
            return;
        }

        ResetGameCamera(0f);
        _Play(intro, GameManager.enemy, null, 0, DefaultPlaybackRate, PlayMode.StopAll, this.OnRoundIntroNpcEnd);
    }

    /// <summary>
    /// Non-looping sequences are marked finished before _Stop, so the stop event that _Stop raises
    /// is ignored by OnPlaybackStopped.
    /// </summary>
    void OnPlaybackFinished(USSequencer seq)
    {
        USSequencer.PlaybackDelegate onFinished = null;
        if (seq.IsLopping == false)
        {
            finishedList.Add(seq);
            playingList.Remove(seq.tag);
            _Stop(seq);
        }

        // The callback is removed before it runs, so a callback that starts a new play can
        // register its own callback without it being deleted afterwards.
        if (PlaybackFinished.TryGetValue(seq.name, out onFinished))
        {
            PlaybackFinished.Remove(seq.name);
            if (onFinished != null)
                onFinished(seq);
        }

        // Sequences named "Down_..." use the longer reset (0.4s by default), all others the 0.2s
        // default.
        if (seq.name.StartsWith("Down_"))
        {
            ResetGameCamera(CameraResetTimeOnDown);
        }
        else
        {
            ResetGameCamera();
        }
    }

    /// <summary>
    /// Handles stops that did not come from OnPlaybackFinished. Only camera-driving sequences
    /// trigger a reset, and the Miss layer resets instantly.
    /// </summary>
    void OnPlaybackStopped(USSequencer seq)
    {
        if (finishedList.Contains(seq))
        {
            finishedList.Remove(seq);
            return;
        }

        bool isGameCamera = gameCameraSequences.Contains(seq);
        if (isGameCamera)
        {
            if (seq.tag == LayerNameMiss)
                ResetGameCamera(0f);
            else
                ResetGameCamera();
        }
    }

    /// <summary>
    /// Only one layer is handled per command, in the order Miss, BlockBreak, GroggyWarning. Miss
    /// and GroggyWarning are stopped, while BlockBreak keeps playing at 1.5 times speed.
    /// </summary>
    public void OnPlayerCommand(CommandID command)
    {
        if (ignoreCommands.Contains(command) == true)
            return;

        bool isMiss = IsPlayingLayer(LayerNameMiss);
        bool isBlockBreak = IsPlayingLayer(LayerNameBlockBreak);
        bool isGroggyWarning = IsPlayingLayer(LayerNameGroggyWarning);

        if (!(isMiss || isBlockBreak || isGroggyWarning))
            return;

        SoundManager.OnPlayerCommand();

        if (isMiss)
        {
            Stop(LayerNameMiss);
            ResetGameCamera(0f);
        }
        else if (isBlockBreak)
        {
            SetPlaybackRate(1.5f, LayerNameBlockBreak);
        }
        else if (isGroggyWarning)
        {
            Stop(LayerNameGroggyWarning);
        }
    }

    /// <summary>
    /// KoHealthRecovery and DefenseDrink both use the "BreakTime_Select_Cure" prefix. The
    /// StaffManager suffix becomes the third name part in FindSequence.
    /// </summary>
    public void OnBreakTimeSelect(Character target, BreakTimeSelectionEnum selected, USSequencer.PlaybackDelegate onFinished)
    {
        string prefix = string.Empty;
        switch (selected)
        {
            case BreakTimeSelectionEnum.KoHealthRecovery:
                prefix = "BreakTime_Select_Cure";
                break;
            case BreakTimeSelectionEnum.RageGauseRise:
                prefix = "BreakTime_Select_Fury";
                break;
            case BreakTimeSelectionEnum.DefenseDrink:
                prefix = "BreakTime_Select_Cure";
                break;
            default:
                prefix = "BreakTime_Select_NextRound";
                break;
        }

        USSequencer sequence = FindSequence(prefix, target, MonoSingleton<StaffManager>.instance.GetRinggirlSuffix(target, selected));
        if (sequence == null)
            return;

        // Everything is stopped first, so the break-time sequence plays alone; the opponent is
        // bound as sub target.
        Stop();
        _Play(sequence, target, GameManager.GetOpponent(target), 0f, DefaultPlaybackRate, PlayMode.StopSameLayer, onFinished);
    }

    public void OnGameStart()
    {
        DeactiveGameCamera();
        ResetGameCamera();
        PlayRoundIntroStage();
    }

    /// <summary>
    /// Each step runs only if its singleton is available.
    /// </summary>
    public static void Reset()
    {
        if (SequenceManager.available)
        {
            SequenceManager.instance.Stop();
        }

        if (GameCamera.available)
        {
            GameCamera.instance.Reset();
        }
    }

    /// <summary>
    /// Clears the sequencer's finish hook before stopping everything, then starts the next intro
    /// step.
    /// </summary>
    public void OnRoundIntroStageEnd(USSequencer seq)
    {
        if (seq != null)
            seq.PlaybackFinished = null;

        Stop();
        PlayRoundIntroPlayer(null);
    }

    public void OnRoundIntroPlayerEnd(USSequencer seq)
    {
        if (seq != null)
            seq.PlaybackFinished = null;

        Stop();
        PlayRoundIntroNPC(null);
    }

    /// <summary>
    /// The last step of the intro chain hands control back to GameManager when it exists.
    /// </summary>
    public void OnRoundIntroNpcEnd(USSequencer seq)
    {
        if (seq != null)
            seq.PlaybackFinished = null;

        Stop();

        if (GameManager.instance != null)
            GameManager.instance.IntroNpcContinue();
    }

    /// <summary>
    /// Builds "Victory" or "Lose" plus "KO" or "TKO". A player surrender always gives TKO, so a win
    /// by KO after surrender plays "Victory_TKO". The exact name is used with no side or PC/NPC
    /// fallback.
    /// </summary>
    public void OnGameResult(bool win, bool ko)
    {
        Reset();
        string setName = (win == true) ? "Victory" : "Lose";
        string finishType = (ko == true) ? "KO" : "TKO";

        string stateSequenceName = setName + "_" + ((GameManager.player.gameResultAttribute.isSurrender == true) ? "TKO" : finishType);
        Play(stateSequenceName, GameManager.player, GameManager.enemy, 0f, DefaultPlaybackRate, PlayMode.StopAll);
    }

    /// <summary>
    /// The sequence is activated before the search because GetComponentInChildren skips inactive
    /// objects by default. It then plays from time 0 with a playback rate of 0.
    /// </summary>
    public void OnPlayerDownRecovery(string downAnimName)
    {
        USSequencer seq = GetSequence("DownRecovery_PC_Sample");
        if (seq == null)
            return;

        SetActive(seq, true);

        USSampleAnimEvent uSSampleEvent = seq.GetComponentInChildren<USSampleAnimEvent>();
        if (uSSampleEvent != null)
            uSSampleEvent.SetAnimName(downAnimName);

        Stop();
        _Play(seq, null, null, 0, 0f);
    }

    public void OnEvadeEnd()
    {
        Stop(LayerNameMiss);
        ResetGameCamera();
    }

    /// <summary>
    /// The flag makes every later ResetGameCamera reapply the zoom until OnGroggyEnd clears it.
    /// </summary>
    public static void OnGroggyStart()
    {
        SequenceManager.instance.isGroggyZoom = true;
        GameCamera.instance.StartCameraZoom(SequenceManager.instance.GroggyCameraZoomFov, SequenceManager.instance.GroggyCameraZoomTime);
    }

    public static void OnGroggyEnd()
    {
        SequenceManager.instance.isGroggyZoom = false;
        SequenceManager.instance.ResetGameCamera();
    }

    public static void RestoreBackground()
    {
        USSequencerUtils.RestoreCameraState();
    }

    /// <summary>
    /// A negative rate starts from the end, so the sequence plays backwards. For example a rate of
    /// -1 on a 3-second sequence starts at 3 seconds.
    /// </summary>
    public void AwardMoveSequence(string name, float playBackRate, USSequencer.PlaybackDelegate OnFinished)
    {
        USSequencer seq = GetSequence(name);
        float skipTimeline = 0f;

        if (seq == null)
            return;

        if (playBackRate < 0f)
        {
            seq.SetPlaybackTime(seq.Duration);
            skipTimeline = seq.Duration;
        }

        _Play(seq, null, null, skipTimeline, playBackRate, PlayMode.StopSameLayer, OnFinished);
    }
    public void AwardIdleSequence(string name)
    {
        USSequencer seq = GetSequence(name);
        if (seq == null)
            return;

        _Play(seq, null, null, 0f, DefaultPlaybackRate);
    }

    /// <summary>
    /// Keys are full hierarchy paths. Dictionary.Add throws on a duplicate, so two listed objects
    /// with the same path stop the table build.
    /// </summary>
    protected void UpdateAffectedObjectTable()
    {
        if (AffectedObjectList == null || AffectedObjectList.Length == 0)
            return;

        for (int i = 0; i < AffectedObjectList.Length; i++)
        {
            GameObject cObject = AffectedObjectList[i];
            if (cObject == null)
                continue;

            Transform tm = cObject.transform;
            if (tm == null)
                continue;

            string hierachicalPath = tm.GetFullHierarchyPath();
            AffectedObjectTable.Add(hierachicalPath, tm);
        }
    }

    /// <summary>
    /// Only names already registered, directly or through boxer/side candidates, are considered;
    /// nothing is loaded from Resources. Prefab names from effect events, inactive ones included,
    /// and from both the normal and max-level skill effect fields are added to the caller's set.
    /// Empty names and names already in the set are skipped.
    /// </summary>
    public void CompilePreloads(string sequenceName, HashSet<string> prefabNames, Character boxer = null, SideType side = SideType.Invalid)
    {
        if (!IsExist(sequenceName, boxer, side))
            return;

        USSequencer seq = null;
        if (boxer != null)
        {
            seq = FindSequence(sequenceName, boxer, side);
        }
        else
        {
            seq = GetSequence(sequenceName);
        }

        if (seq == null)
            return;

        USSpawnEffectEvent[] effectEvents = seq.GetComponentsInChildren<USSpawnEffectEvent>(true);
        foreach (USSpawnEffectEvent evt in effectEvents)
        {
            if (evt == null || string.IsNullOrEmpty(evt.prefabName) || prefabNames.Contains(evt.prefabName))
                continue;

            prefabNames.Add(evt.prefabName);
        }

        USSpawnSkillEffectEvent[] skillEffectEvents = seq.GetComponentsInChildren<USSpawnSkillEffectEvent>(true);
        foreach (USSpawnSkillEffectEvent evt in skillEffectEvents)
        {
            for (int i = 0; i < evt.SpawnSkillEffectInfos.Length; i++)
            {
                var info = evt.SpawnSkillEffectInfos[i];
                if (!string.IsNullOrEmpty(info.spawnPrefabName) && !prefabNames.Contains(info.spawnPrefabName))
                {
                    prefabNames.Add(info.spawnPrefabName);
                }

                if (!string.IsNullOrEmpty(info.maxLvSpawnPrefabName) && !prefabNames.Contains(info.maxLvSpawnPrefabName))
                {
                    prefabNames.Add(info.maxLvSpawnPrefabName);
                }
            }
        }
    }
}
