/*
 * Drives the character creation screen. Entering hooks the scene-change events and plays the intro
 * sequence with the player and enemy. When that sequence finishes, the callback logs the cutscene,
 * sets the player idle and broadcasts OnIntroSequenceFinished to the UI. The scene-change-end
 * handler restores normal playback speed. Leaving unhooks both handlers; the unhooking must match
 * the subscriptions made on entry, or handlers pile up when the mode is entered again.
 */
using Champion.SceneManagement;
using Champion.UI;
using Marlboro.Constants;
using Marlboro.Xml;
using UnityEngine.SceneManagement;

/// <summary>
/// 캐릭터 생성
/// </summary>
public class CharacterCreateMode : GameMode
{
    private string IntroSequenceName = "Character_Create_Intro";
    /// <summary>
    /// Guards PlayIntro so that entering the mode again on the same instance does not replay the
    /// sequence; it is never reset.
    /// </summary>
    private bool introStarted = false;

    public CharacterCreateMode() : base(GameType.CharacterCreateMode) { }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        MonoSingleton<GameManager>.instance.onSceneChanged += OnSceneChanged;
        MonoSingleton<GameManager>.instance.onSceneChangeEnd += OnSceneChangeEnd;
        PlayIntro();
    }

    private void PlayIntro()
    {
        if (introStarted == false)
        {
            MonoSingleton<SequenceManager>.instance.Play(IntroSequenceName, GameManager.player, GameManager.enemy,
                0f, 0f, UnityEngine.PlayMode.StopAll, OnSequenceFinished);
            introStarted = true;
        }
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
        MonoSingleton<GameManager>.instance.onSceneChanged -= OnSceneChanged;
        MonoSingleton<GameManager>.instance.onSceneChangeEnd -= OnSceneChangeEnd;
    }

    private void OnSceneChanged(GameSceneData scene)
    {
    }

    private void OnSceneChangeEnd(GameSceneData scene)
    {
        MonoSingleton<SequenceManager>.instance.SetPlaybackRate(1f, string.Empty);
    }

    private void OnSequenceFinished(WellFired.USSequencer seq)
    {
        LogManager.instance.UserAction(LogBase.ActionName.INTRO_CUTSCENE03);
        GameManager.player.Idle();
        UIManager.instance.BroadcastMessage("OnIntroSequenceFinished", UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public override bool Back()
    {
        string popup_name = "ExitPopup";

        // When the exit popup is already open, it returns false and opens nothing, so the popup is
        // never stacked twice.
        if (MonoSingleton<UIPopupManager>.instance.IsShowPopup(popup_name))
            return false;

        UIPopupUtil.ShowPopup("ExitPopup", null);
        return true;
    }
}
