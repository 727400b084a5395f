/*
 * Runs the gear menu entry screen. OnEnter puts gear management into glove mode and reads whether
 * OmegaFusion is unlocked. It also loads the season set, records the gear-modify tutorial id if
 * that tutorial is not complete, and disables the modify button when gear modify is off. It then
 * waits for the scene change to end so it can place the Omega indicator. OnClickOmegaFusion plays
 * that tutorial first and, through OnTutorialEnd, calls itself again when it finishes, and that
 * second call opens the season set popup.
 */
using System.Collections.Generic;
using Champion.Game;
using Champion.SceneManagement;
using Champion.UI;
using Champion.UI.Gear;
using Marlboro;
using Marlboro.Constants;
using Marlboro.GearSet;
using Marlboro.StringTable;
using Marlboro.Tutorial;
using Marlboro.Xml;
using UnityEngine;

public class UIGearEnterPanel : UIPanelActivity
{
  [SerializeField]
  private GameObject monologue;
  [SerializeField]
  private UICustomButton _btnModify;
  private int? omegaFusionTutorialId;
  private bool activeOmegaFusion;
  private GearSetData seasonSet;
  [SerializeField]
  private Transform omegaIndicator;

  /// <summary>
  /// The getter reads activeInHierarchy, so it is false while any parent is inactive even if the
  /// monologue itself is switched on.
  /// </summary>
  private bool showMonologue
  {
    get
    {
      return this.monologue != null && this.monologue.activeInHierarchy;
    }
    set
    {
      if (!(bool)((UnityEngine.Object)this.monologue))
        return;
      this.monologue.SetActive(value);
    }
  }

  public override void OnEnter()
  {
    base.OnEnter();
    (MonoSingleton<GameModeManager>.instance.GetGameModeOfType(GameType.GearManagementMode) as GearManagementMode).SetMenuMode(eMenuMode.GLOVE_MODE);
    this.showMonologue = false;
    this.activeOmegaFusion = ContentsUnlock.IsUnlock("OmegaFusion");
    this.seasonSet = BaseTable<int, GearSetData, GearSetContainer, GearSetTable>.Instance.GetSeasonSet();
    this.omegaFusionTutorialId = new int?();
    if (BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Exists(ConstantsType.GEAR_MODIFY_TUTORIAL_ID))
    {
      int num = (int) BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance.Get(ConstantsType.GEAR_MODIFY_TUTORIAL_ID);
      if (!MonoSingleton<OutGameTutorialManager>.instance.IsOutGameCompleteTutorial(num))
        this.omegaFusionTutorialId = new int?(num);
    }
    if ((bool) ((UnityEngine.Object) this._btnModify) && MonoSingleton<GameManager>.instance.GearModifyDisabled)
    {
      string msg = StringTable.Instance.GetItem("FeedbackToast_ThisVersionUnable");
      this._btnModify.SetDisable(msg);
    }
    MonoSingleton<GameManager>.instance.onSceneChangeEnd += new SceneChangeEvent(this.OnSceneChangeEnd);
  }

  private void OnSceneChangeEnd(GameSceneData scene)
  {
    // The handler removes itself first, so the indicator is placed once per OnEnter.
    MonoSingleton<GameManager>.instance.onSceneChangeEnd -= new SceneChangeEvent(this.OnSceneChangeEnd);
    Transform transform = OmegaObjectController.GetTransform("Omega");
    if (!(bool) ((UnityEngine.Object) transform))
      return;
    Camera cameraForLayer1 = NGUITools.FindCameraForLayer(transform.gameObject.layer);
    Camera cameraForLayer2 = NGUITools.FindCameraForLayer(this.omegaIndicator.gameObject.layer);
    // The Omega object's position is carried from its own camera to the indicator's camera through
    // viewport space, and z is then set to 0.
    Vector3 viewportPoint = cameraForLayer1.WorldToViewportPoint(transform.transform.position);
    Vector3 point = cameraForLayer2.ViewportToWorldPoint(viewportPoint);
    point.z = 0.0f;
    this.omegaIndicator.position = point;
  }

  private void OnTutorialEnd(int tutorialId)
  {
    int? tutorialId1 = this.omegaFusionTutorialId;
    int num = tutorialId;
    // Only the end of the stored tutorial id counts; when other tutorials end, the handler stays
    // attached.
    if (tutorialId1.GetValueOrDefault() != num || !tutorialId1.HasValue)
      return;
    MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd -= new System.Action<int>(this.OnTutorialEnd);
    // Clearing the id before calling OnClickOmegaFusion makes that call take the popup branch
    // instead of replaying the tutorial.
    this.omegaFusionTutorialId = new int?();
    this.OnClickOmegaFusion();
  }

  public override void OnExit()
  {
    if (!MonoSingleton<OutGameTutorialManager>.available)
      return;
    MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd -= new System.Action<int>(this.OnTutorialEnd);
  }

  public void OnClickSponsor()
  {
    bool flag = NotificationExtension.Exist("Notification/Sponsor");
    LogManager instance = LogManager.instance;
    // The logged action separates clicks made while a sponsor notification exists from clicks made
    // when there is none.
    LogBase.ActionName actionName = !flag ? LogBase.ActionName.GEAR_SPONSOR_MENU_EMPTY_CLICK : LogBase.ActionName.GEAR_SPONSOR_MENU_CLICK;
    string[] strParams = new string[0];
    instance.UserAction(actionName, strParams);
  }

  public void OnClickOmegaFusion()
  {
    // While OmegaFusion is locked, the click only shows the monologue.
    if (this.activeOmegaFusion)
    {
      MonoSingleton<OutGameTutorialManager>.instance.EndIndicator(CheckTimingType.IndicateGearModify);
      int? tutorialId = this.omegaFusionTutorialId;
      if (tutorialId.HasValue)
      {
        MonoSingleton<OutGameTutorialManager>.instance.TutorialEnd += new System.Action<int>(this.OnTutorialEnd);
        MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(CheckTimingType.IndicateGearModify);
      }
      else
      {
        // Without a season set, nothing opens.
        if (this.seasonSet == null)
          return;
        UIPopupUtil.ShowPopup("OmegaTipPopup", UIGearSetDetailPopup.CreateContext(this.seasonSet.ID), true);
      }
    }
    else
      this.showMonologue = true;
  }
}
