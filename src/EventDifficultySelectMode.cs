/*
 * Difficulty picker for the event league: it checks the selected league on entry. Dismissing it
 * switches to match selection itself.
 */
using UnityEngine;

public class EventDifficultySelectMode : GameMode
{
    public EventDifficultySelectMode() : base(GameType.EventDifficultySelectMode) { }

    public override bool isShowPlayer { get { return false; } }
    public override bool isShowEnemy { get { return false; } }
    public override bool pausable { get { return false; } }
    public override bool showToastOnEnterMode { get { return false; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();

        // Runs after Initialization, so the league check sees a set-up screen.
        MonoSingleton<EventLeagueManager>.instance.CheckSelectedEventLeague();
    }

    public override bool DismissMode()
    {
        // The mode switch happens here, and false is returned to the caller.
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.SelectMatchMode);
        return false;
    }
}
