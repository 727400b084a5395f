/*
 * An obsolete skill completion screen. SkillDataSetting stores the panel and, for a known skill,
 * starts two coroutines. One only waits a frame. The other waits for the left-side attack's hit
 * time plus a start delay and then plays that attack's first skill effect on the player. Leaving
 * cancels any pending PlayAnimation invoke, idles the player and despawns effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Champion.SceneManagement;
using Marlboro.MatchRound;
using Evdebex.Skill;
using UnityEngine;
using Assert = UnityEngine.Assertions.Assert;
using Random = UnityEngine.Random;

[Obsolete("스킬 훈련 플로우 변경으로 사용하지 않는것 같습니다.")]
public class SkillCompleteMode : GameMode
{
  /// <summary>
  /// Seconds added after the attack's hitBeginTime before the effect plays; e.g. a hit at 0.5 s
  /// shows the effect at 0.8 s.
  /// </summary>
  public float _startDelayTime = 0.3f;
  public float _changeAnimTime = 1f;
  /// <summary>
  /// The animation name PlayAnimation passes to Idle.
  /// </summary>
  public string _defaultAnimation = "Victory";
  public float _startResultDelayTime;

  private UISkillCompletePanel _skillCompletePanel;

  public SkillCompleteMode()
    : base(GameType.SkillCompleteMode)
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

  public override void OnEnterMode()
  {
    base.OnEnterMode();
    this.Initialization();
  }

  public override void OnLeaveMode()
  {
    this.CancelInvoke("PlayAnimation");
    GameManager.player.Idle(GameManager.player.defaultIdleAnimName);
    EffectObject.DespawnAll();
    base.OnLeaveMode();
  }

  public void SkillDataSetting(UISkillCompletePanel panel, int skill_id)
  {
    this._skillCompletePanel = panel;
    SkillItemData skillItemData = SkillTable.Instance.GetSkillItemData(skill_id);
    // Unknown skill ids stop here, before either coroutine starts.
    if (skillItemData == null)
      return;
    this.StartCoroutine(this.UpdateSkillAnimation(skillItemData));
    SkillItem skill = MonoSingleton<PCDataManager>.instance.GetSkill(skill_id);
    // The level is the skill's total level minus one; e.g. a total of 3 gives 2.
    int level = skill.GetSkillTotalLevel() - 1;
    this.StartCoroutine(this.UpdateSkillEffect(skillItemData, level));
  }

  private IEnumerator UpdateSkillAnimation(SkillItemData skillData)
  {
    yield return (object) null;
  }

  private IEnumerator UpdateSkillEffect(SkillItemData skillData, int level)
  {
    AttackAttribute attribute = AttackAttributeTable.GetAttack(skillData.Skill_Param, SideType.Left);
    if (attribute != null)
    {
      yield return (object) new WaitForSeconds(attribute.hitBeginTime + this._startDelayTime);
      // An attack with no skill effect names yields once and plays nothing; otherwise only the
      // first name is used.
      if (attribute._SkillEffectNames.Length <= 0)
      {
        yield return (object) null;
      }
      else
      {
        EffectObject effectObj = EffectObject.Create(GameManager.player.cachedGameObject, attribute._SkillEffectNames[0]);
        if ((UnityEngine.Object) effectObj != (UnityEngine.Object) null)
          effectObj.Play();
      }
    }
  }

  private void PlayAnimation()
  {
    // Does nothing once the player object has been destroyed.
    if ((UnityEngine.Object) GameManager.player == (UnityEngine.Object) null)
      return;
    GameManager.player.Idle(this._defaultAnimation);
  }
}
