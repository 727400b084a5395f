/*
 * Costume shop screen: after the base setup, the player is shown in the shop idle pose.
 */
using UnityEngine;

public class CostumeMode : GameMode
{
    public CostumeMode() : base(GameType.ShowCostumeShop) { }

    public override bool   pausable     { get { return true; } }
    
    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();

        // The idle is applied after Initialization, so the shop pose is what remains on screen.
        GameManager.player.Idle("Shop_Idle");
        UnexpectedPopupService.RequestOpenCostumeShop();
    }

    public override void OnLeaveMode()
    {
        base.OnLeaveMode();
    }
}
