/// <summary>
/// A preview menu mode that saves the player's current animation on entry, plays a random gesture,
/// and plays the saved animation again on leave; the AnimationHelper is fetched once and cached.
/// </summary>
public class PromoterMatchPreviewMode : MenuMode
{
  private AnimationHelper playerAnimationHelper;
  private AnimationHelper enemyAnimationHelper;
  private string backupAnimation;

  public PromoterMatchPreviewMode()
  {
    this._modeId = GameType.PromoterMatchPreviewMode;
  }

  public override void OnEnterMode()
  {
    if ((UnityEngine.Object) this.playerAnimationHelper == (UnityEngine.Object) null)
      this.playerAnimationHelper = GameManager.player.GetComponent<AnimationHelper>();
    this.backupAnimation = this.playerAnimationHelper.current;
    this.SetRandomGesture(false);
  }

  public override void OnLeaveMode()
  {
    this.playerAnimationHelper.Play(this.backupAnimation);
  }
}
