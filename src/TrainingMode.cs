/*
 * Training mode that hides the player and allows pausing. It runs the base entry before
 * Initialization, and it closes the current popup on leaving so none outlives the mode.
 */
using WellFired;

using Champion.UI;
using Champion.SceneManagement;

using Marlboro.MatchRound;

using UnityEngine.SceneManagement;

public class TrainingMode : GameMode
{
    #region class data
    public TrainingMode() : base(GameType.Training) { }    
    public override bool isShowPlayer { get { return false; } }
    public override bool pausable { get { return true; } }
    #endregion    

    public override void OnEnterMode()
    {
        base.OnEnterMode();        
        Initialization();
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
    }    
}
