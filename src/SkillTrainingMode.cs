/*
 * A skill training mode whose only behavior is reporting itself to the base mode as practicing.
 */
using Evdebex.Skill;
using UnityEngine;
using Assert = UnityEngine.Assertions.Assert;

public class SkillTrainingMode : GameMode
{
  private bool isEmptyRage;

  public SkillTrainingMode()
    : base(GameType.SkillTraining)
  {
  }

  public override bool practicing
  {
    get
    {
      return true;
    }
  }
}
