/// <summary>
/// An outfit view mode that can be paused; entry runs base setup, then Initialization, then the
/// shop idle animation on the player.
/// </summary>
public class OutfitMode : GameMode
{
  public OutfitMode()
    : base(GameType.OutfitMode)
  {
  }

  public override bool pausable
  {
    get
    {
      return true;
    }
  }

  public override void OnEnterMode()
  {
    base.OnEnterMode();
    this.Initialization();
    GameManager.player.Idle("Shop_Idle");
  }

  public override void OnLeaveMode()
  {
    base.OnLeaveMode();
  }
}
