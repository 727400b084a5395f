/*
 * Credits screen: the player is hidden, and no work is done before the mode is entered.
 */
using UnityEngine;
using Champion.SceneManagement;

public class CreditMode : GameMode
{
    public CreditMode() : base(GameType.CreditMode) { }

    public override bool   isShowPlayer { get { return false; } }
    public override bool   pausable     { get { return true; } }

    public override void PreProcessor()
    {

    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }
}
