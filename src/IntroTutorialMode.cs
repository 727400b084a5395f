/*
 * Runs the opening tutorial cutscene and then loads the scripted fight. On first entry the player
 * is dressed as a configured NPC, and two handlers are subscribed. The scene-changed handler
 * starts the intro sequence, and the change-end handler sets the playback rate to 1. When the
 * sequence finishes, by playing out or through Skip, the code logs the event and goes to the
 * loading scene. Once that scene change ends, it goes to TutorialFightMode. Each handler
 * unsubscribes itself as it runs, so every step fires once.
 */
using Champion.SceneManagement;
using Champion.UI;
using Marlboro.Constants;
using Marlboro.Xml;
using UnityEngine.SceneManagement;
using WellFired;

/// <summary>
/// 인트로 튜토리얼 로딩까지 처리
/// </summary>
public class IntroTutorialMode : GameMode
{
    private string IntroSequenceName = "Tutorial_scene_01";
    /// <summary>
    /// Stays true after the first entry, so later entries subscribe nothing and the boxers are set
    /// up only once per instance.
    /// </summary>
    private bool introStarted = false;

    public IntroTutorialMode() : base(GameType.IntroTutorialMode) { }

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        if (introStarted == false)
        {
            InitBoxers();
            MonoSingleton<GameManager>.instance.onSceneChanged += OnIntroSceneChanged;
            MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnIntroSceneChangeEnd;
            introStarted = true;
        }
    }

    private void InitBoxers()
    {
        // The constants table stores the index as a double; the cast truncates it to an int.
        int npcIdx = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.INTRO_JAE_SHIK_1_2_IDX);
        NpcCharacterData npc = MonoSingleton<Npc>.instance.GetNpcData(npcIdx);

        // If no NPC data exists for that index, the player keeps their current look and the
        // tutorial manager's name and country stay unchanged.
        if (npc != null)
        {
            Character c = GameManager.player;

            // 글로브
            MonoSingleton<GameItemManager>.instance.ApplyGlove(c, npc.outfitGear);

            // 의상
            GameItemManager.ApplyCostumes(c, npc.costumeItems);

            // 국가코드, 이름
            MonoSingleton<IntroTutorialManager>.instance.playerName = npc.name;
            MonoSingleton<IntroTutorialManager>.instance.countryCode = npc.Country;
        }
    }

    private void OnIntroSceneChanged(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChanged -= OnIntroSceneChanged;
        MonoSingleton<SequenceManager>.instance.Play(IntroSequenceName, GameManager.player, GameManager.enemy,
            0f, 0f, UnityEngine.PlayMode.StopAll, OnIntroSequenceFinished);
    }

    private void OnIntroSceneChangeEnd(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnIntroSceneChangeEnd;
        MonoSingleton<SequenceManager>.instance.SetPlaybackRate(1f, string.Empty);
    }

    public void Skip()
    {
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE01_SKIP);
        USSequencer introScene = MonoSingleton<SequenceManager>.instance.GetSequence(IntroSequenceName);
        // Skipping advances the sequencer by float.MaxValue instead of stopping it. The
        // INTRO_CUTSCENE01 log without SKIP comes from the finish callback.
        introScene.UpdateSequencer(float.MaxValue);
    }

    private void OnIntroSequenceFinished(USSequencer seq)
    {
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE01);
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnLoadingSceneChangeEnd;
        MonoSingleton<GameManager>.instance.Goto("TutorialFightLoading");
    }

    private void OnLoadingSceneChangeEnd(GameSceneData scene)
    {
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnLoadingSceneChangeEnd;
        MonoSingleton<GameManager>.instance.Goto("TutorialFightMode");
    }
}
