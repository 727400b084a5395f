/*
 * Runs the scripted tutorial fight on top of FightMode and then hands over to character creation.
 * Entry resets the round system and gives the player a tutorial NPC's skills, gear, stats and
 * look. It also fills HP and DP, makes the clock infinite and subscribes to the tutorial manager's
 * Finished event. OnRoundStart later enables the colliders and ends the pre-round state. When the
 * tutorial finishes, the screen fades, the game quits, the character creation scene loads
 * additively, the boxers are restyled, and the outro plays before the move to CharacterCreate.
 * Both game-result overrides do nothing, so no result is requested for this match.
 */
using MaldivesUnity;
using Marlboro.Constants;
using Marlboro.MatchRound;
using Marlboro.Xml;
using System.Collections;
using Champion.UI;
using Champion.SceneManagement;
using UnityEngine.SceneManagement;

using Object = UnityEngine.Object;
using SphereCollider = UnityEngine.SphereCollider;
using AsyncOperation = UnityEngine.AsyncOperation;
using Camera = UnityEngine.Camera;

using WellFired;
using Champion.Util;

public class TutorialFightMode : FightMode
{
    public TutorialFightMode() : base(GameType.TutorialFightMode)
    {
        // Starts true, so rounding reads false while practicing until OnRoundStart clears it.
        _isRoundReady = true;
    }

    #region 각종 필드와 프로퍼티
    /// <summary>
    /// Set on entry and again in OnRounding, and cleared only by OnTutorialFinished; while it is
    /// true, the rounding property ignores the base value.
    /// </summary>
    private bool _practicing;
    private bool _isRoundReady;
    private const string OUTRO_SEQUENCE_NAME = "Tutorial_Outro";

    public override bool rounding
    {
        // 라운드 시작 전에는 이 값이 false 이어야 한다.
        get { return _practicing ? !_isRoundReady : base.rounding; }
    }
    public override bool practicing
    {
        get { return _practicing; }
    }

    public override bool isShowEnemy
    {
        get
        {
            return true;
        }
    }

    public override bool pausable
    {
        get
        {
            return true;
        }
    }

    public override MatchType matchType
    {
        get
        {
            return MatchType.Tutorial;
        }
    }
    #endregion

    public override string GetBackgroundName(GameSceneData scene)
    {
        if (scene != null)
        {
            return scene.backgroundName;
        }
        else
        {
            return base.GetBackgroundName(scene);
        }
    }

    protected override void OnRounding()
    {
        base.OnRounding();
        // Sets practicing again after the base round logic, which keeps rounding driven by
        // _isRoundReady.
        _practicing = true;
    }

    protected override void StartGame()
    {
        base.StartGame();
        AiManager.SetActive(true);
        GameManager.keyRestrictions = CommandID.Invalid;
        AiManager.OnGameStart();
    }

    protected override void OnBreakTimeStart()
    {
        base.OnBreakTimeStart();
        // After the base break handling, the tutorial manager is told about the break through the
        // BreakTime event.
        MonoSingleton<IntroTutorialManager>.instance.SendEvent("BreakTime");
    }

    private void InitBoxer()
    {
        int playerNpcIdx = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.TUTORIAL_PLAYER);
        // The player NPC is selected in the Npc singleton. WriteGameResultEnemyData later reads
        // that selected NPC, so this choice also feeds the enemy result data.
        MonoSingleton<Npc>.instance.SelectNpc(playerNpcIdx);

        // A second constant picks the NPC whose skills, glove, gear options, stats, costumes, name
        // and country are copied onto the player.
        int npcIdx = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.TUTORIAL_NPC);
        NpcCharacterData npc = MonoSingleton<Npc>.instance.GetNpcData(npcIdx);

        if (npc != null)
        {
            Character c = GameManager.player;

            // 스킬
            c.skillSystem.RemoveAll();
            // Existing skills are removed first, so only the NPC's skills end up in the Default
            // group.
            c.skillSystem.AddSkills(Champion.Skill.SkillGroup.Default, npc.skills);

            // 글로브
            MonoSingleton<GameItemManager>.instance.ApplyGlove(c, npc.outfitGear);

            // 추가 레벤스 슬롯
            MonoSingleton<GameItemManager>.instance.ApplyGearOptions(c, npc.equippedGears);

            // 스탯
            c.SetStats(npc);

            // 의상
            GameItemManager.ApplyCostumes(c, npc.costumeItems);

            // 국가코드, 이름
            MonoSingleton<IntroTutorialManager>.instance.playerName = npc.name;
            MonoSingleton<IntroTutorialManager>.instance.countryCode = npc.Country;
        }

        // ResetCharacter runs even when no NPC data was found.
        MonoSingleton<GameManager>.instance.ResetCharacter();
    }

    public override void OnEnterMode()
    {
        MonoSingleton<GameManager>.instance.roundSystem.Reset();
        MonoSingleton<GameManager>.instance.SetMatchType(MatchType.Tutorial);

        // 캐릭터초기화 하기전에, match type 전달
        InitBoxer();

        fsm.SendEvent("menu");

        ApplyDefaultIdle();
        MonoSingleton<GameManager>.instance.PracticeModeStart();
        _practicing = true;

        Character player = GameManager.player, enemy = GameManager.enemy;

        // Both fighters start at full HP, and DP is set to the same max HP value. Example: maxHP
        // 1000 gives curHP 1000 and curDP 1000.
        var hp = GameManager.player.maxHP;
        GameManager.player.curHP = hp;
        player.curDP = hp;

        hp = GameManager.enemy.maxHP;
        GameManager.enemy.curHP = hp;
        enemy.curDP = hp;

        GameTime.Init(MonoSingleton<Constants>.instance.roundTime, MonoSingleton<Constants>.instance.playTimePerRound);
        GameTime.isInfiniteTime = true;
        MonoSingleton<IntroTutorialManager>.instance.use = true;
        // The Finished event is the way out of the fight: OnTutorialFinished, then the fade, then
        // WaitLoading.
        MonoSingleton<IntroTutorialManager>.instance.Finished += OnTutorialFinished;

        // The base entry runs last, after the boxers, HP, clock and tutorial manager are set up.
        base.OnEnterMode();
    }

    public override void OnLeaveMode()
    {
        MonoSingleton<IntroTutorialManager>.instance.use = false;
        MonoSingleton<IntroTutorialManager>.instance.Finished -= OnTutorialFinished;
        base.OnLeaveMode();
    }

    protected override void OnPreloadingDone()
    {
        base.OnPreloadingDone();
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_LOADING);
    }

    public void OnRoundStart()
    {
        // Public entry point for the round start. It starts the in-game tutorial and enables each
        // fighter's SphereCollider. A fighter without that component is skipped.
        MonoSingleton<IntroTutorialManager>.instance.StartIngameTutorial();

        SphereCollider col = GameManager.player.GetComponent<SphereCollider>();
        if (col != null)
            col.enabled = true;

        col = GameManager.enemy.GetComponent<SphereCollider>();
        if (col != null)
            col.enabled = true;

        // Clearing this makes rounding read true while practicing.
        _isRoundReady = false;
    }

    protected override void OnKO()
    {
        // Replaces the base KO handling; the KO only goes to the round system.
        MonoSingleton<GameManager>.instance.roundSystem.KoEvent();
    }

    protected override void WriteGameResultEnemyData()
    {
        // Enemy result data comes from the NPC selected in InitBoxer. The glove slots take gear
        // items 1 and 2 from that NPC.
        GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<Npc>.instance.selected.outfitGear;
        GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<Npc>.instance.selected.stats;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<Npc>.instance.selected.GetGearItem(1);
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<Npc>.instance.selected.GetGearItem(2);
        GameManager.enemy.gameResultAttribute.Skills = MonoSingleton<Npc>.instance.selected.skills;
    }

    protected override void RequestGameResult()
    {
    }

    public override void GameResultEvent()
    {
    }

    private void OnTutorialFinished()
    {
        // Clearing practicing hands rounding back to the base value before the fade starts.
        _practicing = false;
        UIManager.instance.Fade(true, OnFadeOut);
    }

    private void OnFadeOut()
    {
        StartCoroutine(WaitLoading());
    }

    private void OnFadeIn()
    {
        MonoSingleton<SequenceManager>.instance.SetPlaybackRate(1f, string.Empty);
    }

    private IEnumerator WaitLoading()
    {
        // The game is quit before the next scene loads.
        MonoSingleton<GameManager>.instance.QuitGame();

        // The main camera is read before the additive load, so the cameras of the old scene can be
        // turned off after the new scene arrives.
        Camera mainCamera = Camera.main;
        AsyncOperation loadingNextScene = SceneManager.LoadSceneAsync("character_create", LoadSceneMode.Additive);
        yield return loadingNextScene;
        CameraUtil.DeactiveMainCameras(mainCamera);
        SwitchBoxer();

        // The finish callback of the outro logs the cutscene and goes to CharacterCreate.
        MonoSingleton<SequenceManager>.instance.Play(OUTRO_SEQUENCE_NAME, GameManager.player, GameManager.enemy,
            0f, 1f, UnityEngine.PlayMode.StopAll, OnSequenceFinished);
        MonoSingleton<GameManager>.instance.Goto("TutorialOutro");
    }

    // 튜토리얼 아웃트로 시퀀스 종료
    public void SkipOutro()
    {
        // Skipping advances the outro sequencer by float.MaxValue. The INTRO_CUTSCENE02 log
        // without SKIP comes from the finish callback.
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE02_SKIP);
        USSequencer outroScene = MonoSingleton<SequenceManager>.instance.GetSequence(OUTRO_SEQUENCE_NAME);
        outroScene.UpdateSequencer(float.MaxValue);
    }

    private void SwitchBoxer()
    {
        // Dresses the enemy as the TUTORIAL_ENEMY NPC and puts the player back in default costumes
        // for the outro. ResetCharacter runs whether or not the NPC data was found.
        int enemyNpcIdx = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.TUTORIAL_ENEMY);
        NpcCharacterData npcData = MonoSingleton<Npc>.instance.GetNpcData(enemyNpcIdx);

        if (npcData != null)
        {
            MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.enemy, npcData.outfitGear);

            // 의상
            GameItemManager.ApplyCostumes(GameManager.enemy, npcData.costumeItems);
        }

        GameItemManager.ApplyDefaultCostumes(GameManager.player);

        MonoSingleton<GameManager>.instance.ResetCharacter();
    }

    private void OnSequenceFinished(USSequencer seq)
    {
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE02);
        MonoSingleton<GameManager>.instance.Goto("CharacterCreate");
    }

    public override bool Back()
    {
        // Always returns true. During loading or an unfinished scene change, the press is
        // swallowed and no popup opens.
        if (isLoading) return true;

        if (!MonoSingleton<GameManager>.instance.sceneManager.isDone)
            return true;

        ShowQuitPopup();
        return true;
    }

    protected override void ShowQuitPopup()
    {
        string popup_name = "ExitPopup";
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popup_name))
            return;

        Intent intent = null;

        // The game is paused only if it is not already paused, and only then does cancel get a
        // Resume action. If the game was already paused, cancelling leaves it paused.
        if (!GameManager.paused)
        {
            intent = new Intent();
            MonoSingleton<GameManager>.instance.Pause();
            intent.AddIntentData("ON_CANCEL", new UIPopupActivity.OnClickAction(Resume));
        }

        UIPopupUtil.ShowPopup("ExitPopup", intent);
    }

    private void Resume()
    {
        MonoSingleton<GameManager>.instance.Resume();
    }
}
