/*
 * The VIP (sponsor) screen (scene VipUpgradeMode, from the gear menu's Sponsor button): the player is hidden; the
 * panel shows the sponsor, achieves its grades and equips it.
 */
public class VipUpgradeMode : GameMode
{
    public VipUpgradeMode() : base(GameType.VipUpgradeMode) { }

    public override bool isShowPlayer { get { return false; } }
    public override bool pausable { get { return true; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }
}
