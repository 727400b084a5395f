/*
 * Base for fight game modes, driving a match through a PlayMaker state machine. Entering the mode
 * sends "menu" and waits for the scene change to end. The Preload coroutine then warms pools,
 * effects, UI panels and sequences before StartGame sends "roundReady". Round handlers forward to
 * GameManager's round system, switch character input and broadcast round events through
 * EventDelegateManager. OnPreGameResult raises isPlayingPreGameResult, which suppresses rounding
 * and blocks Back until OnGameResult writes result data and calls the subclass's
 * RequestGameResult.
 */
using Champion.SceneManagement;

using HutongGames.PlayMaker;

using MaldivesUnity;

using MarlboroRED.Tutorial;

using Marlboro;
using Marlboro.MatchRound;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using WellFired;

public abstract class FightMode : GameMode
{
    /// <summary>
    /// Filled by SetCurrentMode from the FSM variable "targetMode" and pointed at the current game
    /// mode's GameObject.
    /// </summary>
    protected FsmGameObject targetObject;

    [SerializeField]
    protected PlayMakerFSM fsm;

    // Extra Effects
    [SerializeField]
    protected ViewFadeEffect fade;

    // Loading Info
    private bool isPlayingPreGameResult;
    /// <summary>
    /// True from PreloadOnLoading until OnPreloadingDone; while set, IsBackButtonDisabled returns
    /// true.
    /// </summary>
    public bool isLoading { private set; get; }

    /// <summary>
    /// Called by OnGameResult after the KO and player result data are written and before
    /// RequestGameResult.
    /// </summary>
    protected abstract void WriteGameResultEnemyData();
    /// <summary>
    /// Sends the result request; OnRequestGameResultError also passes it as the OK callback, so the
    /// popup's OK retries the request.
    /// </summary>
    protected abstract void RequestGameResult();

    // Skill Effect
    protected string[] preloadEffectNames = new string[]
    {
        "PH2_Normail_j",
        "PH2_Normail_H",
        "PH2_Normail_U",
        "Hp_plus",
        "Megapunch_bgfx"
    };

    /// <summary>
    /// Each name is preloaded through UIPanelManager in PreloadOnLoading; StartGame later brings in
    /// IntroPlayerPanel.
    /// </summary>
    protected string[] preloadUI = new string[]
    {
        "IntroPlayerPanel",
        "RoundPanel"
    };

    /// <summary>
    /// Each name is passed to SequenceManager.Preload in PreloadOnLoading.
    /// </summary>
    protected string[] preloadSequence = new string[]
    {
        "BreakTime_Base",
        "BreakTime_Select_Cure_NPC",
        "BreakTime_Select_Cure_PC",
        "BreakTime_Select_Fury_NPC",
        "BreakTime_Select_Fury_PC",
        "BreakTime_Select_NextRound_NPC",
        "BreakTime_Select_NextRound_PC",
        "State_Groggywarning_NPC",
        "State_Groggywarning_PC",
        "BlockBreak_NPC",
        "BlockBreak_PC",
        "State_Groggywarning_PC",
        "PerfectBlock_Jab",
        "PerfectBlock_Hook",
        "Block_Uppercut",
        "Block_Jab",
        "Block_Hook",
        "Block_Uppercut"
    };

    /// <summary>
    /// Filled by PreRenderingSkillEffect and emptied by DestroyPreloadEffects, so these effects
    /// live for only the frame the preload coroutines yield.
    /// </summary>
    protected List<EffectObject> preloadEffectList = new List<EffectObject>();

    /// <summary>
    /// Set by OnKO and cleared by StartGame and OnPreGameResult; while set, the back button is
    /// blocked.
    /// </summary>
    private bool isPlayingKOEffect;
    public PlayMakerFSM FSM { get { return fsm; } }

    /// <summary>
    /// Defaults to None; StartGame passes it to GameManager.SetMatchType and to every GameStart
    /// handler.
    /// </summary>
    public virtual MatchType matchType { get { return MatchType.None; } }

    public FightMode(GameType fightType) : base(fightType) { }

    public override bool isShowEnemy { get { return true; } }
    /// <summary>
    /// Sealed, so no fight mode can turn the tutorial check back on.
    /// </summary>
    public sealed override bool isCheckTutorial { get { return false; } }
    public override bool showToastOnEnterMode { get { return false; } }

    // PreGameResult Active 여부는 여기서 설정
    public override bool rounding
    {
        // Returns false while the pre-result effect plays, and falls back to the base value once
        // OnGameResult clears the flag.
        get
        {
            if (isPlayingPreGameResult)
                return false;

            return base.rounding;
        }
    }

    /// <summary>
    /// Undoes what entering and preloading set up: removes the runtime sequence, drops the frame
    /// rate from the 60 set in PreloadOnLoading back to 30, detaches attack listeners and resets
    /// the sequence manager.
    /// </summary>
    public override void OnLeaveMode()
    {
        MonoSingleton<SequenceManager>.instance.RemoveRuntimeSequence();

        Application.targetFrameRate = 30;
        AttachListeners(false);

        SequenceManager.Reset();

        fade.enabled = false;
    }

    public override void OnEnterMode()
    {
        // SetCurrentMode runs before "menu" is sent, so the FSM's targetMode variable already
        // holds this mode when it gets its first event.
        base.OnEnterMode();

        SetCurrentMode();

        fsm.SendEvent("menu");

        if (TutorialManager.Use)
            MonoSingleton<TutorialManager>.instance.GuideTutorialInit();

        // One-shot subscription: OnSceneChangeEnd removes itself, so Preload starts once for each
        // time the mode is entered.
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;

        AttachListeners(true);
    }

    private void OnSceneChangeEnd(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
        // The coroutine is started by name, so renaming Preload stops it from starting.
        StartCoroutine("Preload");
    }

    /// <summary>
    /// Adds or removes GameManager.ProcAttackResult on every boxer's onAttackResult; removal uses
    /// the same method group so it matches. Calling with true twice subscribes twice.
    /// </summary>
    protected virtual void AttachListeners(bool attach)
    {
        foreach (Character c in GameManager.boxers)
        {
            if (attach)
                c.onAttackResult += MonoSingleton<GameManager>.instance.ProcAttackResult;
            else
                c.onAttackResult -= MonoSingleton<GameManager>.instance.ProcAttackResult;
        }
    }

    public override string GetBackgroundName(GameSceneData scene)
    {
        // The tier's background wins whenever TimeBox returns tier data; otherwise the base mode
        // picks it.
        TierData tierData = TimeBox.GetTierData();
        if (tierData != null)
            return tierData.BackGround;

        return base.GetBackgroundName(scene);
    }

    /// <summary>
    /// Runs only the first stage of Preload: no pool init, no per-boxer compile, no minimum loading
    /// time and no StartGame.
    /// </summary>
    public void PreloadImmediately()
    {
        StartCoroutine(DoPreloadImmediately());
    }

    private IEnumerator DoPreloadImmediately()
    {
        PreloadOnLoading();
        // Waiting one frame lets the preloaded effects render once before they are destroyed.
        yield return null;

        DestroyPreloadEffects();
    }

    public override void PreProcessor()
    {
        base.PreProcessor();

        var loadingPanelInfos = MonoSingleton<Constants>.instance._loadingPanelInfos;
        var pcLoadingPanel = "InGameLoadingPanel";
        var loadingPanelName = UIInGameLoadingPanel.GetPanelNameByPlayerLevel(loadingPanelInfos, pcLoadingPanel);
    }

    private IEnumerator Preload()
    {
        // Deadline for the minimum loading time. For example, with a 3 second minimum and
        // preloading done after 1.2 seconds, the coroutine waits the remaining 1.8 seconds; if
        // loading runs past the deadline, it does not wait.
        float loadingTime = Time.realtimeSinceStartup + MonoSingleton<Constants>.instance._InGameLoadingTimeMin;

        PreloadOnLoading();
        yield return null;

        DestroyPreloadEffects();

        // Pools are set up only after the warm-up effects are destroyed.
        MonoSingleton<PoolExtension>.instance.InitPools();

        // Boxers are handled one at a time: a fresh PreloadData collects what the boxer, its
        // opponent and the VIP manager compile against this boxer's GameObject. The boxer and then
        // SequenceManager preload it, each awaited until done.
        foreach (Character boxer in GameManager.boxers)
        {
            PreloadData data = new PreloadData();
            boxer.Compile(boxer.gameObject, data);

            Character opponent = GameManager.GetOpponent(boxer);
            if (opponent != null)
                opponent.Compile(boxer.gameObject, data);

            MonoSingleton<VipManager>.instance.Compile(boxer.gameObject, data);

            boxer.Preload(data);
            yield return new WaitUntil(() => boxer.isDone);

            MonoSingleton<SequenceManager>.instance.Preload(data);
            yield return new WaitUntil(() => MonoSingleton<SequenceManager>.instance.isDone);
        }

        // Waits for any panel that is still being brought in before the game starts.
        while (MonoSingleton<UIPanelManager>.instance.isBringing)
            yield return null;

        float waitTime = loadingTime - Time.realtimeSinceStartup;
        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);

        OnPreloadingDone();
        yield return null;
    }

    /// <summary>
    /// Starts loading: sets isLoading, unloads memory, warms hit and flash effects, skill effects,
    /// UI panels, sequences and damage labels, and raises the frame rate.
    /// </summary>
    protected virtual void PreloadOnLoading()
    {
        isLoading = true;

        MemoryManager.UnloadAll(true);

        // 등록 순서를 지켜주세요.
        // - hitpoint 가 skillsystem 보다 먼저 오도록 해주세요.
        MonoSingleton<PoolExtension>.instance.PreRendering(this, "HitEffect");
        MonoSingleton<PoolExtension>.instance.PreRendering(this, "FlashEffect");

        var pools = GameObject.Find("/GameData/Pools");
        if (pools != null)
        {
            // Moves the pools to local position (3000, 500, 0), the same coordinates used for the
            // preloaded damage labels.
            pools.transform.localPosition = new Vector3(3000.0f, 500.0f, 0.0f);
            PreRenderingSkillEffect(pools);
        }

        foreach (var prefab in preloadUI)
            MonoSingleton<UIPanelManager>.instance.Preload(prefab);

        foreach (var prefab in preloadSequence)
            MonoSingleton<SequenceManager>.instance.Preload(prefab);

        OnPreEffectLoading();
        MonoSingleton<GameManager>.instance.OnFakeFunctionCall();

        // Fight frame rate; OnLeaveMode sets it back to 30.
        Application.targetFrameRate = 60;
    }

    private void DestroyPreloadEffects()
    {
        for (int i = 0; i < preloadEffectList.Count; ++i)
        {
            EffectObject obj = preloadEffectList[i];
            // Each warm-up effect is destroyed and the list cleared, so repeated preloads never
            // destroy an effect twice.
            obj.Destroy();
        }

        preloadEffectList.Clear();
    }

    private void OnPreDamageLabelLoading(string prefabName)
    {
        // A null label means the effect could not be shown; nothing else is done then.
        GameObject label = MonoSingleton<UIPanelManager>.instance.ShowEffect(prefabName, string.Empty, PoolExtension.PoolName.DamageEffect);
        if (label == null)
            return;

        label.transform.position = new Vector3(3000, 500, 0f);
        // DontRequireReceiver keeps a label without an Init method from raising an error.
        label.SendMessage("Init", 0, SendMessageOptions.DontRequireReceiver);
    }

    private void OnPreEffectLoading()
    {
        // DamageLabel
        OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName1);
        OnPreDamageLabelLoading(UIRoundPanel.DamageLabelPrefabName2);
    }

    /// <summary>
    /// Clears isLoading, resets the characters and starts the game; a subclass override that skips
    /// the base call never reaches StartGame.
    /// </summary>
    protected virtual void OnPreloadingDone()
    {
        isLoading = false;
        MonoSingleton<GameManager>.instance.ResetCharacter();
        StartGame();
    }

    protected void PreRenderingSkillEffect(GameObject parent)
    {
        // With hit effects turned off in the options, no skill effect is created or pooled.
        if (Options.hitEffect == false)
            return;

        // The set merges the base names with each boxer's skill-system additions, so a name shared
        // by both is created once.
        var preloads = new HashSet<string>(preloadEffectNames);

        // Add Custom Skill Effects
        foreach (Character c in GameManager.boxers)
            c.skillSystem.CompilePreloads(preloads);

        foreach (var item in preloads)
        {
            // Names that yield no effect are skipped. The others play at normal speed, preload and
            // are kept for DestroyPreloadEffects.
            var effect = EffectObject.Create(parent, item);
            if (effect != null)
            {
                effect.playbackSpeed = 1.0f;
                effect.Preload(null);
                preloadEffectList.Add(effect);
            }
        }
    }

    /// <summary>
    /// Quits and resets the GameManager, then forces a back navigation.
    /// </summary>
    protected virtual void EndGameOnError()
    {
        MonoSingleton<GameManager>.instance.QuitGame();
        MonoSingleton<GameManager>.instance.Reset();
        MonoSingleton<GameManager>.instance.ForceBack(null);
    }

    protected void SetCurrentMode()
    {
        targetObject = fsm.FsmVariables.FindFsmGameObject("targetMode");
        targetObject.Value = MonoSingleton<GameModeManager>.instance.curGameMode.gameObject;
    }

    protected virtual void StartGame()
    {
        // Clears the KO and pre-result flags left from a previous match before the new one starts.
        isPlayingKOEffect = false;
        isPlayingPreGameResult = false;
        MonoSingleton<GameManager>.instance.SetMatchType(matchType);
        MonoSingleton<StaffManager>.instance.ResetBreakTimeSelectionData();

        // Default AI gives the enemy an agent and takes the player's away.
        ApplyAi();

        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(EventExecuteID.GameStart, null, (x, _) => x.OnStartGame(matchType));
        }

        // The FSM moves to round readiness before the intro panel and the sequence manager start.
        fsm.SendEvent("roundReady");

        MonoSingleton<UIPanelManager>.instance.BringInPanel("IntroPlayerPanel");
        MonoSingleton<SequenceManager>.instance.OnGameStart();
    }

    protected virtual void OnPlayerReady()
    {
        // The FSM advances only when GameManager reports the player ready.
        if (MonoSingleton<GameManager>.instance.PlayerReady() == true)
            fsm.SendEvent("continue");
    }

    protected virtual void OnInfiniteModeStart()
    {
        // The FSM advances only when GameManager accepts the infinite-mode start.
        if (MonoSingleton<GameManager>.instance.InfiniteModeStart() == true)
            fsm.SendEvent("continue");
    }

    protected virtual void OnEndGame()
    {
        MonoSingleton<GameManager>.instance.QuitGame();
    }

    // 시퀀스 이벤트로 부터 호출 된다.
    protected virtual void OnBreakTimeStart()
    {
        // Replay matches never start break time.
        if (MonoSingleton<GameManager>.instance.isReplayMatch)
            return;

        if (!MonoSingleton<GameManager>.available)
            return;

        // Without a break-time system nothing happens. The ActivationSkill2 tutorial shows only
        // when no tutorial is running and that one is not yet cleared.
        if (MonoSingleton<GameManager>.instance.breakTimeSystem != null)
        {
            MonoSingleton<GameManager>.instance.breakTimeSystem.Start();

            if (TutorialManager.Use)
            {
                if (TutorialManager.Current == null && MonoSingleton<TutorialManager>.instance.IsTutorialClear(Marlboro.Tutorial.TutorialID.ActivationSkill2) == false)
                    MonoSingleton<TutorialManager>.instance.Show(Marlboro.Tutorial.TutorialID.ActivationSkill2);
            }
        }
    }

    /// <summary>
    /// Input is enabled only when the round system accepts the start, but the RoundStart event is
    /// broadcast either way.
    /// </summary>
    protected virtual void OnRoundStart()
    {
        // Round 에서 Round 가 진행되고 있는 중에 RoundStart 이벤트가 들어오면, 무시해버린다.
        // RoundResume 하고 있을 시, 이것으로 막아준다.
        if (MonoSingleton<GameManager>.instance.roundSystem.RoundStart())
        {
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation = true;
        }

        // Execute RoundStartEvent regardless of round result
        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(EventExecuteID.RoundStart, null, (x, _) => x.OnRoundStart());
        }
    } 

    public virtual void OnFight()
    {
        // Only sends "fight" to the mode's FSM.
        fsm.SendEvent("fight");
    }

    protected virtual void OnRoundFightNotify()
    {
        MonoSingleton<GameManager>.instance.roundSystem.RoundFightNotify();
    }

    protected virtual void OnRounding()
    {
        AiManager.OnRounding();
        SoundManager.OnRounding();
    }

    /// <summary>
    /// Unlike OnRoundStart, both the input lock and the RoundEnd event depend on the round system
    /// accepting the end.
    /// </summary>
    protected virtual void OnRoundEnd()
    {
        // Round 에서 Round 가 진행되고 있는 중에 RoundEnd 이벤트가 들어오면, 무시해버린다.
        // Mega Punch 의 경우, 거의 동시에 호출된다.
        if (MonoSingleton<GameManager>.instance.roundSystem.RoundEnd())
        {
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;

            // Execute RoundEndEvent regardless of round result (normal round-end, megapunch, double KO)
            if (MonoSingleton<EventDelegateManager>.available)
            {
                MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(EventExecuteID.RoundEnd, null, (x, _) => x.OnRoundEnd());
            }
        }
    }

    protected virtual void OnMegaPunch()
    {
        SoundManager.OnMegaPunch();
    }

    protected virtual void OnMegapunchResume()
    {
        MonoSingleton<GameManager>.instance.roundSystem.Resume();
    }

    protected virtual void OnNotifyRoundResume()
    {
        MonoSingleton<GameManager>.instance.roundSystem.NotifyRoundResume();
    }

    protected virtual void OnRoundResume()
    {
        // Resumes the round first, then tells handlers that play continues after a down.
        MonoSingleton<GameManager>.instance.roundSystem.RoundResume();

        if (MonoSingleton<EventDelegateManager>.available)
        {
            MonoSingleton<EventDelegateManager>.instance.Execute<RoundEventHandler>(EventExecuteID.RoundResumeAfterDown, null, (x, _) => x.OnRoundResumeAfterDown());
        }
    }

    protected virtual void OnRoundCountNotify()
    {
        if (MonoSingleton<GameManager>.instance.roundSystem.RoundCountNotify())
        {
            // 거의 패배 했을 때 유저는 계속 입력을 누르게 되며, 캐릭터가 이상동작하게 된다.
            // 이를 방지하기 위해 End Intro 가 나오면 Input 을 잠시 제거한다.
            MonoSingleton<InputManager>.instance.IsCharControlInputActivation = false;
        }
    }

    /// <summary>
    /// Fade out; once it completes, start the fade in, stop the running sequence and end the NPC
    /// round intro. OnFadeEnd disables the fade after the fade in. Nothing happens if either
    /// manager is missing.
    /// </summary>
    public virtual void OnContinueRound()
    {
        if (!MonoSingleton<UIPanelManager>.available || !MonoSingleton<SequenceManager>.available)
            return;

        fade.enabled = true;
        fade.FadeEffectStart(FadeEffectType.Fade_Out, 
            delegate() 
            {
                fade.FadeEffectStart(FadeEffectType.Fade_In, OnFadeEnd);
                MonoSingleton<SequenceManager>.instance.Stop();
                MonoSingleton<SequenceManager>.instance.OnRoundIntroNpcEnd(null);
            }
        );
    }

    /// <summary>
    /// Each reset runs only when its manager is available, so missing managers are skipped without
    /// error.
    /// </summary>
    protected void OnResetRoundIntro()
    {
        if (MonoSingleton<SequenceManager>.available)
            MonoSingleton<SequenceManager>.instance.Stop();
        if (MonoSingleton<GameManager>.available)
            MonoSingleton<GameManager>.instance.ResetPosition();
        if (MonoSingleton<GameCamera>.available)
            MonoSingleton<GameCamera>.instance.Reset();
    }

    private void OnFadeEnd()
    {
        fade.enabled = false;
    }

    /// <summary>
    /// Marks the KO, then has Unity call GameManager's GameResult after 2 seconds; the back button
    /// stays blocked meanwhile.
    /// </summary>
    protected virtual void OnKO()
    {
        MonoSingleton<GameManager>.instance.roundSystem.KoEvent();
        isPlayingKOEffect = true;

        MonoSingleton<GameManager>.instance.Invoke("GameResult", 2.0f);
    }

    /// <summary>
    /// On KO, the player wins when the downed character is not the player. Otherwise normalized HP
    /// decides, and a tie goes to the player only with strictly more normalized DP. For example, HP
    /// 0.4 against 0.4 with DP 0.6 against 0.5 gives a win; equal DP gives a loss.
    /// </summary>
    public virtual bool CalcPlayerWin()
    {
        bool result = false;

        if (MonoSingleton<GameManager>.instance.isKO)
        {
            result = !GameManager.IsPlayer(MonoSingleton<GameManager>.instance.downPlayer);
        }
        else
        {
            var hp = GameManager.player.normalizeHP;
            var enemyHp = GameManager.enemy.normalizeHP;
            var dp = GameManager.player.normalizeDP;
            var enemyDp = GameManager.enemy.normalizeDP;

            if (hp < enemyHp)
                result = false;
            else if (hp > enemyHp)
                result = true;
            else
                result = dp > enemyDp;
        }

        return result;
    }

    /// <summary>
    /// Snapshots the main glove, gear slots 1 and 2, stats and skills into the player's result
    /// attribute, then stores that attribute as GameManager's recent player result.
    /// </summary>
    private void WriteGameResultPlayerData()
    {
        GameManager.player.gameResultAttribute.equippedGlove = MonoSingleton<GameItemManager>.instance.GetMainGlove();
        GameManager.player.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx(1);
        GameManager.player.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameItemManager>.instance.GetGearItemFromSlotIdx(2);
        GameManager.player.gameResultAttribute.Stat = MonoSingleton<PCDataManager>.instance.stats;
        GameManager.player.gameResultAttribute.Skills = GameManager.player.GetAllSkillItem();
        MonoSingleton<GameManager>.instance.RecentlyPlayerGameResult = GameManager.player.gameResultAttribute;
    }

    /// <summary>
    /// After a KO by mega punch, the opponent of the downed character is credited with PLAYER_WIN
    /// for the mega punch score; other endings leave it unchanged.
    /// </summary>
    private void WriteGameResultKOData()
    {
        if (MonoSingleton<GameManager>.instance.isKO)
        {
            var downPlayer = MonoSingleton<GameManager>.instance.downPlayer;
            var downPlayerGame = GameManager.GetOpponent(downPlayer);

            if (downPlayer.isMegaPunchDown)
                downPlayerGame.gameResultAttribute.megaPunchScore = MegaPunchScore.PLAYER_WIN;
        }
    }

    /// <summary>
    /// Success does nothing. Client errors show an OK/cancel popup whose OK retries
    /// RequestGameResult and whose cancel restarts the app controller; every other error tag gets
    /// the generic server-failure popup.
    /// </summary>
    protected virtual void OnRequestGameResultError(MaldivesResult result)
    { 
        if (result.isSuccess)
            return;
        switch (result.errorTag)
        {
            case MaldivesResult.ErrorTag.CLIENT:
                string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_Error_Title");
                string message = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.Format("Popup_GameResultError_Desc", new object[] { "ClientErrorCode", result.errorCode });
                UIPopupUtil.ShowCommonPopup(title,
                                            message,
                                            CommonPopupType.OK_CANCEL,
                                            RequestGameResult,
                                            MaldivesUnityController.Instance.Restart);
                break;

            default:
                UIPopupShortcut.CreateServerRequestFailed(result);
                break;
        }
    }

    private void OnGameResult()
    {
        // The flag set by OnPreGameResult makes this run once per pre-result; clearing it also
        // lets rounding return the base value again.
        if (!isPlayingPreGameResult)
            return;

        isPlayingPreGameResult = false;

        // KO, player and enemy data are all written before RequestGameResult sends them.
        WriteGameResultKOData();
        WriteGameResultPlayerData();
        WriteGameResultEnemyData();

        RequestGameResult();

        // After a player win, the glove list is marked for refresh.
        if (MonoSingleton<GameManager>.instance.isPlayerWin == true)
        {
            MonoSingleton<GameItemManager>.instance.needRefreshGloves = true;
        }
    }

    private void OnPreGameResult()
    {
        // The result sequence plays even in a forced-quit replay, but that case returns before the
        // flag is set, so OnGameResult then does nothing.
        MonoSingleton<SequenceManager>.instance.OnGameResult(MonoSingleton<GameManager>.instance.isPlayerWin, MonoSingleton<GameManager>.instance.isKO);
        
        if ( MonoSingleton<GameManager>.instance.CheckGameMode(GameType.ReplayFightMode)
            && ReplayFightMode.bForceQuit)
            return;

        isPlayingKOEffect = false;
        isPlayingPreGameResult = true;

        var effect = MonoSingleton<UIPanelManager>.instance.ShowRoundEffect("PreResultGame", UIPanelManager.RoundPanelName);
        // This local fsm belongs to the PreResultGame effect, not the mode's own fsm field.
        PlayMakerFSM fsm = effect.transform.GetComponentInChildren<PlayMakerFSM>();
        if (fsm != null)
        {
            // The effect's FSM is switched off while its variables are written and on again
            // afterwards, so it restarts with targetMode, match-end, win and mission values in
            // place.
            fsm.gameObject.SetActive(false);
            FsmGameObject targetObject = fsm.FsmVariables.FindFsmGameObject("targetMode");
            targetObject.Value = MonoSingleton<GameModeManager>.instance.curGameMode.gameObject;

            FsmBool isMatchEnd = fsm.FsmVariables.FindFsmBool("isMatchEnd");
            isMatchEnd.Value = MonoSingleton<GameManager>.instance.isPhotoMatch;
            FsmBool isPlayerWin = fsm.FsmVariables.FindFsmBool("isPlayerWin");
            isPlayerWin.Value = MonoSingleton<GameManager>.instance.isPlayerWin;

            var isMissionAvailable = fsm.FsmVariables.FindFsmBool("isMissionAvailable");
            isMissionAvailable.Value = MonoSingleton<SuperrichMissionManager>.instance.isMissionActive;
            var isMissionSuccess = fsm.FsmVariables.FindFsmBool("isMissionSuccess");
            isMissionSuccess.Value = MonoSingleton<SuperrichMissionManager>.instance.IsSuccess();

            fsm.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Collects, from active and inactive children alike, every non-null prefab of spawn-effect
    /// events into prefabGameObjects, and every non-empty normal and max-level prefab name of
    /// skill-effect events into prefabNames. Both sets are filled in place and keep earlier
    /// entries.
    /// </summary>
    protected void PreloadEffectInSequence(USSequencer seq, HashSet<string> prefabNames, HashSet<GameObject> prefabGameObjects)
    {
        USSpawnEffectEvent[] spawnEffectEvents = seq.GetComponentsInChildren<USSpawnEffectEvent>(true);
        int spawnEffectEvents_Count = spawnEffectEvents.Length;
        for (int i = 0; i < spawnEffectEvents_Count; ++i)
        {
            if (spawnEffectEvents[i].SpawnPrefab != null && prefabGameObjects.Contains(spawnEffectEvents[i].SpawnPrefab) == false)
            {
                prefabGameObjects.Add(spawnEffectEvents[i].SpawnPrefab);
            }
        }

        USSpawnSkillEffectEvent[] spawnSkillEffectEvents = seq.GetComponentsInChildren<USSpawnSkillEffectEvent>(true);
        foreach (USSpawnSkillEffectEvent _ev in spawnSkillEffectEvents)
        {
            int spawnSkillEffectInfos_Count = _ev.SpawnSkillEffectInfos.Length;
            for (int i = 0; i < spawnSkillEffectInfos_Count; ++i)
            {
                USSpawnSkillEffectEvent.SpawnSkillEffectInfo effectInfo = _ev.SpawnSkillEffectInfos[i];
                if (string.IsNullOrEmpty(effectInfo.spawnPrefabName) == false && prefabNames.Contains(effectInfo.spawnPrefabName) == false)
                {
                    prefabNames.Add(effectInfo.spawnPrefabName);
                }

                if (string.IsNullOrEmpty(effectInfo.maxLvSpawnPrefabName) == false && prefabNames.Contains(effectInfo.maxLvSpawnPrefabName) == false)
                {
                    prefabNames.Add(effectInfo.maxLvSpawnPrefabName);
                }
            }
        }
    }

    #region FSM related events
    /// <summary>
    /// Each method in this region sends one named event to the mode's FSM; RoundContinueEvent and
    /// IntroNpcContinueEvent both send "continue".
    /// </summary>
    public virtual void RoundResumeEvent()
    {
        fsm.SendEvent("resume");
    }

    public virtual void RoundEndEvent()
    {
        fsm.SendEvent("roundEnd");
    }

    public virtual void GameResultEvent()
    {
        fsm.SendEvent("gameResult");
    }

    public virtual void RoundContinueEvent()
    {
        fsm.SendEvent("continue");
    }

    public virtual void IntroNpcContinueEvent()
    {
        fsm.SendEvent("continue");
    }

    public virtual void MegapunchEvent()
    {
        fsm.SendEvent("megapunch");
    }

    public virtual void DownEvent()
    {
        fsm.SendEvent("down");
    }

    public void TutorialDownEvent()
    {
        // Shows the Down round effect directly, without sending an event to the FSM.
        var round = MonoSingleton<UIPanelManager>.instance.ShowRoundEffect("Down", UIPanelManager.RoundPanelName);
    }

    public virtual void KOEvent()
    {
        fsm.SendEvent("ko");
    }

    public virtual void BreakTimeEvent()
    {
        fsm.SendEvent("breakTime");
    }
    #endregion

    #region Quit related methods
    /// <summary>
    /// Returns false without pausing when Back is blocked; otherwise it pauses and offers a quit
    /// popup whose OK forfeits and whose cancel resumes.
    /// </summary>
    public override bool Back()
    {
        if (IsBackButtonDisabled())
            return false;

        MonoSingleton<GameManager>.instance.Pause();
        ShowQuitPopup();
        return true;
    }

    /// <summary>
    /// Back is blocked while paused, loading, in an invalid round state, during the KO effect or
    /// the pre-result effect, or before the scene manager is done.
    /// </summary>
    protected bool IsBackButtonDisabled()
    {
        if (GameManager.paused)
            return true;

        if (isLoading)
            return true;

        if (MonoSingleton<GameManager>.instance.roundSystem.CheckState(RoundState.Invalid))
            return true;

        if (isPlayingKOEffect)
            return true;

        if (isPlayingPreGameResult)
            return true;
        if (!MonoSingleton<GameManager>.instance.sceneManager.isDone)
            return true;
        return false;
    }

    protected virtual void ShowQuitPopup()
    {
        // Repeats the scene check so the popup also stays hidden when a subclass calls this
        // directly.
        if (!MonoSingleton<GameManager>.instance.sceneManager.isDone)
            return;

        string title = Marlboro.Xml.BaseTable<Marlboro.StringTable.LangId, Dictionary<string, string>, Marlboro.StringTable.StringContainer, Marlboro.StringTable.StringTable>.Instance.GetItem("Popup_Quit_Button_Giveup");
        UIPopupUtil.ShowPausedPopup(title, OnQuitPopupOk, OnQuitPopupCancel);
    }

    protected virtual void OnTutorialQuitOK()
    {
        MonoSingleton<IntroTutorialManager>.instance.TutorialEndCheat();
    }

    protected virtual void OnQuitPopupOk()
    {
        MonoSingleton<GameManager>.instance.ForceForgiveGame();
    }

    protected virtual void OnQuitPopupCancel()
    {
        MonoSingleton<GameManager>.instance.Resume();
    }
    #endregion

    #region Agent's autoplay methods
    /// <summary>
    /// With the base CheckAutoMode returning false, this always takes away the player's agent
    /// unless a subclass overrides it.
    /// </summary>
    public virtual void OnAutoModeChange()
    {
        if (!MonoSingleton<AiManager>.available)
            return;

        var player = GameManager.player;
        if (CheckAutoMode())
            MonoSingleton<AiManager>.instance.EnableAgent(player);
        else
            MonoSingleton<AiManager>.instance.DisableAgent(player);
    }

    public virtual bool CanAutoMode()
    {
        return false;
    }

    protected virtual bool CheckAutoMode()
    {
        return false;
    }

    public virtual void ToggleAutoMode()
    {
        // The base CanAutoMode returns false, so toggling does nothing until a subclass allows
        // auto mode.
        if (CanAutoMode())
            MonoSingleton<GameManager>.instance.SetAutoMode(!GameManager.useAutoMode);
    }

    protected virtual void ApplyAi()
    {
        // Without an AI manager neither agent changes.
        if (!MonoSingleton<AiManager>.available)
            return;

        AiManager aiManager = MonoSingleton<AiManager>.instance;

        aiManager.EnableAgent(GameManager.enemy);
        aiManager.DisableAgent(GameManager.player);
    }
    #endregion
}
