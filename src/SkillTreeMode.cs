/*
 * A skill tree mode that only binds its game type to the base mode.
 */
using Evdebex.Skill;
using UnityEngine;

public class SkillTreeMode : GameMode
{
  public SkillTreeMode()
    : base(GameType.SkillTreeMode)
  {
  }
}
