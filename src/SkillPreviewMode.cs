/*
 * Loops a preview of a single skill attack. Entry reads the skill from the scene context, turns
 * the enemy into a skill-less silhouette target, switches off AI and wandering, and builds one
 * fixed Hit result. Preload compiles the skill's attack for each side on both boxers and waits for
 * the scene change. Each round then picks a random side, preloads its sequence and attacks after
 * 0.5 to 1 second. When the hit lands, the sequence plays, and its end starts the next round.
 */
using System.Collections;
using Champion.SceneManagement;
using Evdebex.Skill;
using UnityEngine;
using Random = UnityEngine.Random;

public class SkillPreviewMode : GameMode
{
  private SkillItemData skill;

  private AttackAttribute curAttack;

  /// <summary>
  /// One Hit result is reused to choose the sequence name for every attack.
  /// </summary>
  private AttackResult fakeResult;

  /// <summary>
  /// The sequence of the current attack, chosen in RandomPlay and played when the hit lands.
  /// </summary>
  private string sequenceName;

  private bool sceneChanged;

  public SkillPreviewMode()
    : base(GameType.SkillPreview)
  {
  }

  public override bool isShowEnemy
  {
    get
    {
      return true;
    }
  }

  public override bool rounding
  {
    get
    {
      return this.sceneChanged;
    }
  }

  private AttackAttribute GetRandomAttack()
  {
    // Left when RandomPercent(50) is true, otherwise Right.
    SideType side = RandomExtensions.RandomPercent(50) ? SideType.Left : SideType.Right;
    return this.GetAttack(side);
  }

  private AttackAttribute GetAttack(SideType side)
  {
    // The attack is named by the skill's Skill_Param and chosen per side; the result is null when
    // no such attack exists.
    string param = this.skill.Skill_Param;
    return AttackAttributeTable.GetAttack(param, side);
  }

  public override void OnEnterMode()
  {
    this.sceneChanged = false;
    base.OnEnterMode();
    Intent context = MonoSingleton<GameManager>.instance.sceneManager.GetContext();
    if (context != null)
      this.skill = context.GetValue<SkillItemData>("SKILL");
    // OnSceneChanged removes itself when it fires, so it runs once per entry.
    MonoSingleton<GameManager>.instance.onSceneChangeEnd += new SceneChangeEvent(this.OnSceneChanged);
    GameManager.player.onAttackResult += new System.Action<Character>(this.OnPreviewAttackResult);
    MonoSingleton<AiManager>.instance.DisableAgent(GameManager.enemy);
    this.InitEnemy();
    this.ApplyWaitMotion();
    this.SetActiveWandering(false);
    this.fakeResult = new AttackResult(GameManager.player, GameManager.enemy, AttackResultType.Hit, 0.0f, 0.0f, false, true, false, default(Evdebex.Skill.SkillAbilityType));
    this.StartCoroutine("Preload");
  }

  private void InitEnemy()
  {
    GameItemManager.ApplyConanCostumes(GameManager.enemy);
    CharacterSilhouette characterSilhouette = new CharacterSilhouette(GameManager.enemy, GameItemManager.SilhouetteMaterial);
    characterSilhouette.SetMaterialChange();
    GameManager.enemy.skillSystem.RemoveAll();
    GameManager.enemy.ApplyStance();
  }

  public override void OnLeaveMode()
  {
    base.OnLeaveMode();
    EffectObject.DespawnAll();
    this.ApplyWaitMotion();
    this.SetActiveWandering(true);
    GameManager.player.onAttackResult -= new System.Action<Character>(this.OnPreviewAttackResult);
    this.StopAllCoroutines();
    this.CancelInvoke();
  }

  private IEnumerator Preload()
  {
    foreach (SideType side in EnumUtil<SideType>.Instance.EnumValues)
    {
      if (side != SideType.Invalid)
      {
        AttackAttribute attack = this.GetAttack(side);
        if (attack != null)
        {
          foreach (Character boxer in GameManager.boxers)
          {
            // Each boxer gets its own PreloadData, compiled with whether it is the player and
            // whether it is on the player's side; e.g. two sides and two boxers give four compiles
            // when both attacks exist.
            PreloadData data = new PreloadData();
            Character target = GameManager.GetOpponent(boxer);
            bool isPlayer = (UnityEngine.Object) boxer == (UnityEngine.Object) GameManager.player;
            bool isMine = GameManager.IsPlayer(boxer);
            attack.Compile(isPlayer, isMine, data);
            boxer.Preload(data);
          }
        }
      }
    }
    // No attack starts until the scene change has finished.
    yield return (object) new WaitUntil(() =>
    {
      return this.sceneChanged;
    });
    this.OnPreloadDone();
  }

  private void OnPreloadDone()
  {
    this.RandomPlay();
  }

  private void RandomPlay()
  {
    this.curAttack = this.GetRandomAttack();
    if (this.curAttack == null)
    {
      // The chosen side has no attack, so pick again after a short wait.
      this.Invoke("RandomPlay", Random.Range(0.5f, 1f));
      return;
    }
    this.sequenceName = this.curAttack.GetSequenceName(this.fakeResult);
    // The sequence loads during the random delay before the attack it belongs to.
    MonoSingleton<SequenceManager>.instance.Preload(this.sequenceName);
    float delay = Random.Range(0.5f, 1f);
    // Invoke finds Play by its name string, so renaming Play silently stops the loop.
    this.Invoke("Play", delay);
  }

  private void Play()
  {
    // Nothing plays when no attack was found for the chosen side.
    if (this.curAttack == null)
      return;
    GameManager.player.Attack(this.curAttack);
  }

  private void OnSceneChanged(GameSceneData scene)
  {
    MonoSingleton<GameManager>.instance.onSceneChangeEnd -= new SceneChangeEvent(this.OnSceneChanged);
    this.sceneChanged = true;
  }

  private void OnPreviewAttackResult(Character hitter)
  {
    // The enemy takes the hit and the skill sequence plays between player and enemy; its finish
    // callback starts the next round.
    GameManager.enemy.GetHit(GameManager.player, true);
    MonoSingleton<SequenceManager>.instance.Play(this.sequenceName, GameManager.player, GameManager.enemy, new WellFired.USSequencer.PlaybackDelegate(this.OnPreviewSequenceFinished));
  }

  private void OnPreviewSequenceFinished(WellFired.USSequencer sequencer)
  {
    this.RandomPlay();
  }

  public override bool Back()
  {
    MonoSingleton<SequenceManager>.instance.Stop();
    this.ApplyWaitMotion();
    AudioController.StopAll();
    return base.Back();
  }

  protected override void ApplyWaitMotion()
  {
    foreach (Character boxer in GameManager.boxers)
    {
      boxer.Stop();
      boxer.Idle();
    }
  }

  protected void SetActiveWandering(bool active)
  {
    foreach (Character boxer in GameManager.boxers)
    {
      // Boxers without a WanderSystem are skipped.
      WanderSystem characterComponent = boxer.GetCharacterComponent<WanderSystem>() as WanderSystem;
      if (characterComponent != null)
        characterComponent.SetActive(active);
    }
  }
}
