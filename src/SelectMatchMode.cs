/*
 * A match selection mode. Entry refreshes the current UI panel, clears any searched opponent data
 * and may queue a stamp popup.
 */
using MaldivesUnity;

public class SelectMatchMode : GameMode
{
  public SelectMatchMode()
    : base(GameType.SelectMatchMode)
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
    MonoSingleton<UIPanelManager>.instance.RefreshCurPanel();
    // The searched opponent is cleared so an earlier search doesn't carry into the next match; the
    // available check avoids touching a GameManager that isn't there.
    if (MonoSingleton<GameManager>.available)
      MonoSingleton<GameManager>.instance.searchedData = null;
    this.ShowStampPopup();
  }

  private void ShowStampPopup()
  {
    // Skipped during the tutorial or when the stamp service reports no popup is due; otherwise the
    // popup is queued to run immediately at stamp popup priority.
    if (MonoSingleton<TutorialManager>.instance.isTutorial || !MaldivesBase<MaldivesStamp>.Instance.IsStampPopup())
      return;
    PopupTask task = new PopupTask(new ImmediateTrigger(), SerialTaskPriority.StampPopup, new PopupInfo("UIStampPopup", null, true));
    MonoSingleton<SerialTaskManager>.instance.AddSerialTask(task);
  }
}
