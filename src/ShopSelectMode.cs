/*
 * A shop selection mode that hides the player and runs Initialization on entry; on leave it
 * despawns every pooled object in the Etc pool.
 */
using UnityEngine;

public class ShopSelectMode : GameMode
{
  private byte[] PreviewCostumes;

  public ShopSelectMode()
    : base(GameType.ShopSelect)
  {
  }

  public override bool pausable
  {
    get
    {
      return true;
    }
  }

  public override bool isShowPlayer
  {
    get
    {
      return false;
    }
  }

  public override void OnEnterMode()
  {
    base.OnEnterMode();
    this.Initialization();
  }

  public override void OnLeaveMode()
  {
    base.OnLeaveMode();
    PoolExtension.DespawnAll("Etc");
  }
}
