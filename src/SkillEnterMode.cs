/*
 * A skill entry mode that only binds its game type to the base mode.
 */
using Marlboro.GameItem;
using Evdebex.Skill;
using UnityEngine;
using Assert = UnityEngine.Assertions.Assert;

public class SkillEnterMode : GameMode
{
  public SkillEnterMode()
    : base(GameType.SkillEnterMode)
  {
  }
}
