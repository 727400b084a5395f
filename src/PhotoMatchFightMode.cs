/*
 * Runs a photo match fight. Entry sets up the photo match characters, and the match runs with
 * infinite game time. Both boxers get an online AI picked from the leader score, and the enemy's
 * score is lowered by a handicap constant. The player is AI-driven only when auto mode is on.
 * Ending or leaving the match switches infinite time off again. The result request always hands
 * fixed values and no rewards to the game manager.
 */
using System.Collections.Generic;
using Champion.SceneManagement;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Evdebex.Skill;

public class PhotoMatchFightMode : FightMode
{
  public PhotoMatchFightMode()
    : base(GameType.PhotoMatchFightMode)
  {
  }

  public override bool pausable
  {
    get
    {
      return true;
    }
  }

  public override Marlboro.MatchRound.MatchType matchType
  {
    get
    {
      return Marlboro.MatchRound.MatchType.PhotoMatch;
    }
  }

  public override void OnEnterMode()
  {
    base.OnEnterMode();
    MonoSingleton<PhotoMatchManager>.instance.InitCharacters();
  }

  public override string GetBackgroundName(GameSceneData scene)
  {
    return MonoSingleton<Constants>.instance.GetStageConstant(eStageType.PhotoMatch).name;
  }

  protected override void StartGame()
  {
    base.StartGame();
    // Infinite time stays on for the whole match; OnEndGame and OnLeaveMode both clear it, so
    // leaving mid-match doesn't carry it into the next mode.
    GameTime.isInfiniteTime = true;
    AiManager.OnGameStart();
  }

  protected override void OnEndGame()
  {
    base.OnEndGame();
    GameTime.isInfiniteTime = false;
  }

  public override void OnLeaveMode()
  {
    base.OnLeaveMode();
    GameTime.isInfiniteTime = false;
  }

  protected override void ApplyAi()
  {
    base.ApplyAi();
    AiManager instance = MonoSingleton<AiManager>.instance;
    Character player = GameManager.player;
    // flag stays false unless auto mode is allowed and switched on, so by default the player's
    // agent is disabled below.
    bool flag = false;
    if (this.CanAutoMode())
    {
      // The recorded play log list is handed to the AI manager for the player before auto mode is
      // checked.
      instance.SetPlayLog(player, MonoSingleton<PlayLogManager>.instance.LogList);
      flag = this.CheckAutoMode();
    }
    instance.SelectAi(GameManager.player, instance.GetOnlineAi((int) MonoSingleton<PCDataManager>.instance.LeaderScore));
    // The enemy's AI level is the leader score minus PhotoMatchAiHandicapValue; e.g. score 1200
    // with handicap 200 selects the online AI for 1000. The cast to int drops any fraction before
    // the subtraction.
    instance.SelectAi(GameManager.enemy, instance.GetOnlineAi((int) MonoSingleton<PCDataManager>.instance.LeaderScore - MonoSingleton<Constants>.instance.PhotoMatchAiHandicapValue));
    instance.EnableAgent(GameManager.enemy);
    if (flag)
      instance.EnableAgent(player);
    else
      instance.DisableAgent(player);
  }

  protected override void RequestGameResult()
  {
    // The callback ignores the server's reply and always prepares the result with this mode's id,
    // zero point change, no match result and a null reward list.
    PhotoMatchService.GameResult((PhotoMatchService.OnRequestMatchResult) ((req_result) =>
    {
      MonoSingleton<GameManager>.instance.PrepareGameResult(this.ModeId, 0, (MatchResult) null, false, false, 1, 1L, 1L, (List<GameItemReward>) null, 0, 1);
    }));
  }

  protected override void WriteGameResultEnemyData()
  {
    // Stats and gloves come from the searched opponent data, while skills are read from the enemy
    // character itself.
    GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
    GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
    GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
    GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
    GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
  }

  /// <summary>
  /// Auto mode is always allowed here, and CheckAutoMode leaves the decision to the global
  /// GameManager.useAutoMode setting.
  /// </summary>
  public override bool CanAutoMode()
  {
    return true;
  }

  protected override bool CheckAutoMode()
  {
    return GameManager.useAutoMode;
  }
}
