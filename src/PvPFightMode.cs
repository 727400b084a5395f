/// <summary>
/// An abstract base for player-versus-player fight modes that only forwards its fight type.
/// </summary>
public abstract class PvPFightMode : FightMode
{
  public PvPFightMode(GameType fightType)
    : base(fightType)
  {
  }
}
