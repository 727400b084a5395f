/*
 * Runs the glove shop view. The player is hidden on tab 2 and shown on tabs 0 and 1, and the enemy
 * is never shown. During the tutorial, PreProcessor finds the owned glove with the highest level
 * and passes its id and name to the tutorial state machine. Leaving resets the player to the
 * default idle, despawns effects and stops sequences.
 */
using Marlboro.GameItem;
using MaldivesUnity;
using UnityEngine;

public class ShopMode : GameMode
{
  protected float playerHorizontalY;

  protected Vector3 playerPositionInit = Vector3.zero;

  protected Quaternion playerRotationInit = Quaternion.identity;

  public ShopMode()
    : base(GameType.ShowGloveShop)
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
      return UIGloveShopTap.lastTab != 2;
    }
  }

  public override bool isShowEnemy
  {
    get
    {
      return false;
    }
  }

  public override void PreProcessor()
  {
    if (TutorialManager.Use && MonoSingleton<TutorialManager>.instance.isTutorial)
    {
      var allItemData = MaldivesInventory.GetItems(GameItemCategory.Glove);
      GearItem gearItem = null;
      // Keeps the first glove and replaces it only with a strictly higher level, so ties keep the
      // earlier item; e.g. levels 3, 5, 5 pick the first level-5 glove.
      foreach (GameItem gameItem in allItemData)
      {
        GearItem gearData = gameItem as GearItem;
        if (gearData != null)
        {
          if (gearItem == null)
            gearItem = gearData;
          if (gearItem.level < gearData.level)
            gearItem = gearData;
        }
      }
      MonoSingleton<TutorialManager>.instance.SetFSMInt("UpgradeGloveID", gearItem.id);
      MonoSingleton<TutorialManager>.instance.SetFSMString("UpgradeGlove", UIGloveShopListItem.GetNameFromItem(gearItem));
    }
    GameManager.player.Idle("Idle_Start");
    UnexpectedPopupService.RequestOpenGloveShop();
  }

  public override void Initialization()
  {
    base.Initialization();
    // Visibility changes only while the glove shop tab panel is open; tab values other than 0, 1
    // and 2 leave it as it is.
    if (!MonoSingleton<UIPanelManager>.instance.IsPanelActive("GloveShopTabPanel"))
      return;
    switch (UIGloveShopTap.lastTab)
    {
      case 0:
      case 1:
        GameManager.player.cachedGameObject.SetActive(true);
        break;
      case 2:
        GameManager.player.cachedGameObject.SetActive(false);
        break;
    }
  }

  public override void OnLeaveMode()
  {
    GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
    EffectObject.DespawnAll();
    MonoSingleton<SequenceManager>.instance.Stop();
    base.OnLeaveMode();
  }
}
