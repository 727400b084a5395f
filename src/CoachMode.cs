/*
 * Coach screen, with the player hidden; it loads the coach list before the mode is entered.
 */
using UnityEngine;

public class CoachMode : GameMode
{
    public CoachMode() : base(GameType.Coach) { }

    public override bool isShowPlayer { get { return false; } }
    public override bool pausable     { get { return true; } }

    public override void PreProcessor()
    {
        // Runs before OnEnterMode, so the list is requested before the screen initializes.
        MonoSingleton<TrainingManager>.instance.LoadCoachList();
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }
}
