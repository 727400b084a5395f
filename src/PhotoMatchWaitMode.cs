/// <summary>
/// A photo match waiting mode that adds nothing to the base enter and leave behavior.
/// </summary>
public class PhotoMatchWaitMode : GameMode
{
  public PhotoMatchWaitMode()
    : base(GameType.PhotoMatchWaitMode)
  {
  }

  public override void OnEnterMode()
  {
    base.OnEnterMode();
  }

  public override void OnLeaveMode()
  {
    base.OnLeaveMode();
  }
}
