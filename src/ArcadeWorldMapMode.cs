/*
 * Holds the arcade world map mode and the modes used by the arcade tutorial. The world map hides
 * both boxers, turns an NPC pick into a switch to the exhibition mode, and allows dismissal only
 * after OnFinishedAllSequences. The tutorial path runs from character or NPC selection, through an
 * arcade service start request, into InGameTutorialMode. That mode begins in an untimed practice
 * phase and then plays real rounds. Its result either returns to the tutorial select mode or goes
 * to the arcade result screen, and the _practicing flag decides which path teardown and result
 * handling take.
 */
using Champion.SceneManagement;
using Marlboro;
using Evdebex.UI;
using Champion.Network;
using MaldivesUnity.LitJson;
using MaldivesUnity;
using Marlboro.UserData;
using Marlboro.Npc;
using Marlboro.Tutorial;
using Marlboro.MatchRound;
using System.Collections.Generic;
using UnityEngine;

public class ArcadeWorldMapMode : GameMode
{
    /// <summary>
    /// Reset on each entry and set by OnFinishedAllSequences; DismissMode returns it, so the mode
    /// refuses dismissal until the sequences finish.
    /// </summary>
    protected bool _finishedAllSequences;

    public ArcadeWorldMapMode()
        : base(GameType.ArcadeWorldMap)
    {
    }

    public override bool isShowPlayer
    {
        get { return false; }
    }
    public override bool isShowEnemy
    {
        get { return false; }
    }
    public override bool pausable { get { return false; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        this.Initialization();

        _finishedAllSequences = false;
    }

    public void OnSelected(NpcCharacterData selected)
    {
        // Selects before switching modes so the next mode finds the choice on the NPC singleton.
        Npc.instance.SelectNpc(selected.npcID);
        GameManager.instance.ChangeGameMode(GameType.ArcadeExhibitionMode);
    }

    // boxes
    void OnMoveGlove()
    {
        GameManager.instance.ChangeGameMode(GameType.ShowGloveShop);
    }

    public void OnFinishedAllSequences()
    {
        _finishedAllSequences = true;
    }

    public override bool DismissMode()
    {
        return _finishedAllSequences;
    }
    
}

#region modes for arcade tutorial
public class CharacterSelectMode : GameMode
{
    public NpcGroupData selectedNpcGroup;

    public CharacterSelectMode() : base(GameType.ArcadeCharacterSelect) { }

    public override bool pausable { get { return true; } }
    public override bool isShowPlayer { get { return false; } }

    public override void PreProcessor()
    {
        // Initializes during preprocessing rather than on entering the mode.
        this.Initialization();
    }

    //UI BUTTON COMMAND using panel.
    void OnInGameTutorialStart()
    {
        // Dims the screen while the start request is pending.
        UIWaitResponse.instance.Dimmed(true, 0.47f);

        // Uses the selected NPC's member index and mission level; on success the game switches to
        // InGameTutorialMode, on failure a popup is shown.
        ArcadeService.StartGame((int)Npc.instance.selected.memberIdx, Npc.instance.selectedMission.MissionLevel,
            delegate (MaldivesResult result)
            {
                if (result.isSuccess)
                {
                    GameManager.instance.ChangeGameMode(GameType.InGameTutorialMode);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
            });
    }

    // boxes
    void OnMoveGlove()
    {
        GameManager.instance.ChangeGameMode(GameType.ShowGloveShop);
    }
}

public class InGameTutorialMode : FightMode
{
    /// <summary>
    /// True during the practice phase that begins on entry. Cleared when real rounds start in
    /// OnRounding, and set again when a result or DismissMode ends the match.
    /// </summary>
    bool _practicing;
    bool _isFirstClear;
    QualityAdaption qualityAdapter;

    public InGameTutorialMode() : base(GameType.InGameTutorialMode) { }

    public override bool rounding
    {
        get 
        {
            const bool EXPECTED_STATE = true;
            // During practice, rounding is reported only while the round state is Invalid;
            // otherwise the base fight logic decides.
            if (_practicing)
                return EXPECTED_STATE == GameManager.instance.CheckRoundState(RoundState.Invalid);

            return base.rounding;
        }
    }

    public override bool practicing
    {
        get 
        {
            return _practicing;
        }
    }

    public override bool isShowEnemy { get { return true; } }

    protected override bool CheckAutoMode()
    {
        return false;
    }

    public override string GetBackgroundName(GameSceneData scene)
    {
        // The background depends only on whether the maximum-level tutorial is showing.
        return CheckMaximumLvTutorial.instance.showMaximumLvTutorial ? "ring_01" : "ring_02";
    }

    public override void PreProcessor()
    {
        // The maximum-level tutorial forces NPC 22001, dims the screen fully and preloads gesture
        // sequences. It also creates a QualityAdaption object, which OnLeaveMode later applies and
        // destroys.
        if (TutorialManager.Use && CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
        {
            Npc.instance.SelectNpc(22001);
            UIWaitResponse.instance.Dimmed(true, 1f);
            TutorialManager.instance.ShowUI();
            TutorialUI.instance.PreloadGestureSequences();
            GameObject go = new GameObject("QualityAdapter");
            qualityAdapter = go.AddComponent<QualityAdaption>();
        }
        if (TutorialManager.Use && TutorialManager.instance.isTutorial)
        {            
            TutorialManager.instance.ShowUI();
            TutorialUI.instance.PreloadGestureSequences();
        }
    }

    /// <summary>
    /// Starts play from the practice menu. The infinite variant sends infiniteModeStart; the normal
    /// variant sends roundStart and refills both boxers' HP and DP to their maximum.
    /// </summary>
    public void GameStart(bool isInfiniteMode)
    {
        this.ShowBoxers();
        this.SetCurrentMode();

        if (isInfiniteMode)
        {
            fsm.SendEvent("infiniteModeStart");
        }
        else
        {
            fsm.SendEvent("roundStart");

            GameManager.player.curDP = GameManager.player.curHP = GameManager.player.maxHP;
            GameManager.enemy.curDP = GameManager.enemy.curHP = GameManager.enemy.maxHP;
        }

        AiManager.OnGameStart();

        PoolExtension.instance.PreRendering(this, "HitEffect");
		GameManager.instance.ResetCharacter();

        if(UIPanelManager.available)
        {
            var roundPanel = UIPanelManager.instance.FindPanel("RoundPanel") as UIRoundPanel;
            roundPanel.OnEnter();
        }
    }

    protected override void OnRounding()
    {
        base.OnRounding();
        // Ends practice once real rounds begin, so result handling and teardown take the
        // normal-match path.
        _practicing = false;

        // Restores the round timer that Initialization set to infinite, except in the
        // maximum-level tutorial, where time stays infinite.
        if (GameTime.isInfiniteTime && !CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
        {
            GameTime.isInfiniteTime = false;
        }
    }

    protected override void OnBreakTimeStart()
    {
        base.OnBreakTimeStart();
        TutorialManager.instance.SendEvent("BreakTime");
    }

    public override void OnEnterMode()
    {
        // In the maximum-level tutorial, the screen stays dimmed until the tutorial's callback
        // removes the loading panel and lifts the dim. Otherwise the dim is lifted at once and the
        // characters are reset and preloaded.
        if (TutorialManager.Use && CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
        {
            UIWaitResponse.instance.Dimmed(true, 1f);
            TutorialManager.instance.Show(TutorialID.RookieSiblingMode, delegate () 
            {
                if(UIPanelManager.available)
                {
                    UIPanelManager.instance.Remove("LoadingPanel");
                }
                UIWaitResponse.instance.Dimmed(false, 0.47f);
            });
        }
        else
        {
            UIWaitResponse.instance.Dimmed(false, 0.47f);
            GameManager.instance.ResetCharacter();
            this.PreloadImmediately();
        }

        if (Npc.instance.selected != null)
        {
            GameManager.enemy.cachedGameObject.SetActive(true);
            ShowTutorial();
        }

        // Puts the FSM in its menu state and enters practice; marking _practicing means leaving
        // now ends practice rather than a match.
        fsm.SendEvent("menu");
        this.Initialization();
        this.ApplyDefaultIdle();

        GameManager.instance.PracticeModeStart();
        _practicing = true;

        if (PCDataManager.available && Npc.available)
        {
            var npc = Npc.instance.selected;
            if (npc != null)
            {
                var npcID = npc.npcID;
                // Recorded before any result, so first-clear status reflects the clear record from
                // before this match.
                _isFirstClear = !PCDataManager.instance.IsClearNpc(npcID);
            }
        }

        GameManager.player.curDP = GameManager.player.curHP = GameManager.player.maxHP;
        GameManager.enemy.curDP = GameManager.enemy.curHP = GameManager.enemy.maxHP;
    }

    public override void Initialization()
    {
        base.Initialization();

        GameTime.Init(Constants.instance.roundTime, Constants.instance.playTimePerRound);
        // Initialization leaves the timer infinite; OnRounding turns it back off for normal play.
        GameTime.isInfiniteTime = true;

        GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
        GameManager.enemy.Idle(GameManager.enemy.defaultIdleAnimName);
    }

    public override void OnLeaveMode()
    {
        this.ApplyDefaultIdle();

        // Outside practice, runs the base fight teardown and despawns text and hit effects. During
        // practice it stops any running tutorial, then ends practice and quits the game instead.
        if (!_practicing)
        {
            base.OnLeaveMode();

            PoolExtension.DespawnAll("TextEffect");
            EffectObject.DespawnAll();
        }
        else
        {
            _practicing = true;

            if (TutorialManager.Use && TutorialManager.instance.isTutorial)
            {
                TutorialManager.instance.Stop();
            }

            GameManager.instance.ResetCharacter();
            GameManager.instance.PracticeModeEnd();
            GameManager.instance.QuitGame();
        }

        GameManager.instance.CountDownStop();
        // Cleared on every exit so the next entry takes the normal path, not the maximum-level
        // one.
        CheckMaximumLvTutorial.instance.showMaximumLvTutorial = false;
        if(TutorialUI.instance != null)
        {
            TutorialUI.instance.DestroyPreloadGestures();
        }
        if (qualityAdapter != null)
        {
            qualityAdapter.ApplyQuality();
            // The adapter's GameObject is destroyed from the alert's callback rather than
            // immediately.
            qualityAdapter.ShowAlert(() => { Object.Destroy(qualityAdapter.gameObject); });
        }
    }

    public override bool DismissMode()
    {
        // Marks practice before allowing dismissal, so the following OnLeaveMode takes the
        // practice teardown path.
        _practicing = true;
        return true;
    }

    protected override void WriteGameResultEnemyData()
    {
        // opponent users data are invalid
    }

    protected override void RequestGameResult()
    {
        // No result is requested in the maximum-level tutorial.
        if (CheckMaximumLvTutorial.instance.showMaximumLvTutorial)
        {
            return;
        }
        ArcadeService.GameResult((int)Npc.instance.selected.memberIdx,
            delegate(MaldivesResult result, List<PlayLog> logList, MatchResult matchResult, ArcadeClearProgress clearNpc)
            {
                if (!result.isSuccess)
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                    GameManager.instance.ChangeGameMode(GameType.InGameTutorialSelectMode);
                    return;
                }

                // A result during practice returns to tutorial selection. Otherwise the
                // first-clear check runs, and the result screen is prepared as an arcade fight.
                if (this._practicing)
                    GameManager.instance.ChangeGameMode(GameType.InGameTutorialSelectMode);
                else
                {
                    if (clearNpc != null && !PCDataManager.instance.IsClearNpc(clearNpc.NpcID))
                        this._isFirstClear = true;

                    GameManager.instance.PrepareGameResult(GameType.ArcadeFightMode, 0, matchResult, _isFirstClear, false, 1, 1, 1, null);
                }

                if (TutorialManager.Use)
                {
                    TutorialManager.instance.Stop();
                }

                // Reset so a later leave takes the practice teardown path.
                this._practicing = true;

                PlayLogManager.instance.RefreshPlayLog(logList);

                AchievementManager.OnMatchEnd(MatchType.MT_ARCADE);
                AchievementManager.OnAlways();
            });
    }

    public QualityAdaption GetQualityAdapter()
    {
        return qualityAdapter;
    }
    private void ShowTutorial()
    {
        var npc = Npc.instance.selected;
        var npcData = ArcadeNpcTable.Instance.GetNpcData(npc.npcID);
        if (npcData == null || npcData.isTutorial == false)
            return;

        // Derives the tutorial number from the NPC ID: for example, ID 22001 gives (22001 + 1) %
        // 1000 = 2 and the name InGame2Tutorial.
        var stageNumber = (npc.npcID + 1) % 1000;
        var tutorialName = string.Format("InGame{0}Tutorial", stageNumber);

        if (TutorialManager.Use && TutorialManager.instance.ShowLocalTutorial(tutorialName))
        {
            // The current panel switches to its in-game tutorial UI only when the local tutorial
            // actually started.
            UIPanelManager.instance.BroadcastToCurPanel("ApplyInGameTutorialUI");
        }
    }
}

public class InGameTutorialSelectMode : GameMode
{
    public InGameTutorialSelectMode() : base(GameType.InGameTutorialSelectMode) { }

    public override bool isShowPlayer { get { return false; } }
    public override bool isShowEnemy { get { return false; } }

    public override void Initialization()
    {
        // Shows the boxers without calling the base Initialization, then resets the camera mode.
        base.ShowBoxers();

        if (GameModeManager.available)
        {
            GameModeManager.instance.ApplyCameraMode(null);
        }
    }

    public void OnSelected(NpcCharacterData selected)
    {
        Npc.instance.SelectNpc(selected.npcID);
        UIWaitResponse.instance.Dimmed(true, 0.47f);

        // On success the tutorial fight mode starts; on failure a popup is shown.
        ArcadeService.StartGame(Npc.instance.selected.npcID, Npc.instance.selectedMission.MissionLevel,
            delegate(MaldivesResult result)
            {
                if (result.isSuccess)
                {
                    GameManager.instance.ChangeGameMode(GameType.InGameTutorialMode);
                }
                else
                {
                    UIPopupShortcut.CreateServerRequestFailed(result);
                }
            });
    }
}

#endregion
