/// <summary>
/// A mode shown before the game result; entry runs the base entry and then Initialization.
/// </summary>
public class PreResultMode : GameMode
{
  public PreResultMode()
    : base(GameType.PreGameResultMode)
  {
  }

  public override void OnEnterMode()
  {
    base.OnEnterMode();
    this.Initialization();
  }

  public override void OnLeaveMode()
  {
    base.OnLeaveMode();
  }
}
