/*
 * A skill coach mode that only binds its game type to the base mode.
 */
using DG.Tweening;
using Evdebex.Skill;
using UnityEngine;
using UnityEngine.Assertions;

public class SkillCoachMode : GameMode
{
  public SkillCoachMode()
    : base(GameType.SkillCoachMode)
  {
  }
}
