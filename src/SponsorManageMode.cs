/*
 * The staff screen (scene Staff, from the lobby's staff alarm): the player is hidden; the panel lists the staff.
 */
public class SponsorManageMode : GameMode
{
    public SponsorManageMode() : base(GameType.SponsorManage) { }

    public override bool isShowPlayer { get { return false; } }
    public override bool pausable { get { return true; } }

    public override void OnEnterMode()
    {
        base.OnEnterMode();
        Initialization();
    }
}
