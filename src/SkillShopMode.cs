/*
 * A skill shop mode that shows only the player and can't be paused. Initialization plays a gesture
 * after the base setup, and entry runs it. Leaving resets the idle, despawns effects and clears
 * sequences before the base cleanup.
 */
using Evdebex.Skill;
using UnityEngine;
using Assert = UnityEngine.Assertions.Assert;

public class SkillShopMode : GameMode
{
  public SkillShopMode()
    : base(GameType.SkillShopMode)
  {
  }

  public override bool isShowEnemy
  {
    get
    {
      return false;
    }
  }

  public override bool isShowPlayer
  {
    get
    {
      return true;
    }
  }

  public override bool pausable
  {
    get
    {
      return false;
    }
  }

  public override void Initialization()
  {
    base.Initialization();
    GameManager.player.Gesture();
  }

  public override void OnEnterMode()
  {
    base.OnEnterMode();
    this.Initialization();
  }

  public override void OnLeaveMode()
  {
    GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
    EffectObject.DespawnAll();
    MonoSingleton<SequenceManager>.instance.Stop();
    // Runtime sequences are removed only after playback has been stopped.
    MonoSingleton<SequenceManager>.instance.RemoveRuntimeSequence();
    base.OnLeaveMode();
  }

  private bool CheckEmptySlotsFromPreset(int presetIdx)
  {
    return false;
  }

  /// <summary>
  /// Reports the dismiss as accepted without doing anything else.
  /// </summary>
  public override bool DismissMode()
  {
    return true;
  }

  private void ShowRemindEquipSkill(int presetIdx, int slotIdx, bool isStanceSkill)
  {
  }

  /// <summary>
  /// Static, so one preset index is shared by all instances and kept between visits.
  /// </summary>
  public static int presetIdx = 0;
}
