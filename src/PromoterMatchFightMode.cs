/*
 * Runs a promoter match as a PvP fight. Starting the game starts the AI and replay recording, and
 * the enemy's result data is filled from the searched opponent data. The finished match goes to
 * the promoter match service. On success the player's wealth is refreshed, the result is prepared
 * with the leader score and the server's reward list, and achievement checks run; on failure the
 * base error path takes over.
 */
using System.Collections.Generic;
using Champion.SceneManagement;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using Marlboro.UserData;
using MaldivesUnity;

public class PromoterMatchFightMode : PvPFightMode
{
  public PromoterMatchFightMode()
    : base(GameType.PromoterMatchFightMode)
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
      return Marlboro.MatchRound.MatchType.PromoterMatch;
    }
  }

  protected override void StartGame()
  {
    base.StartGame();
    AiManager.OnGameStart();
    MonoSingleton<ReplayManager>.instance.OnStartRecord();
  }

  protected override void WriteGameResultEnemyData()
  {
    GameManager.enemy.gameResultAttribute.Stat = MonoSingleton<GameManager>.instance.searchedData.stats;
    GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
    GameManager.enemy.gameResultAttribute.equippedGlove = MonoSingleton<GameManager>.instance.searchedData.equipGearItem;
    GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(1);
    GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = MonoSingleton<GameManager>.instance.searchedData.GetGearItem(2);
  }

  protected override void RequestGameResult()
  {
    PromoterMatchService.RequestMatchResult(new PromoterMatchService.OnRequestMatchResult(this.OnResultMatch));
  }

  private void OnResultMatch(MaldivesResult result, List<GameItemReward> listReward, PlayerWealth playerWealth)
  {
    // A failed request skips the wealth update, the result preparation and all achievement checks.
    if (!result.isSuccess)
    {
      this.OnRequestGameResultError(result);
    }
    else
    {
      // Wealth is replaced only when the server sent it; a null reply keeps the current values.
      if (playerWealth != null)
        MonoSingleton<PCDataManager>.instance.InitPlayerWealth(playerWealth);
      MonoSingleton<GameManager>.instance.PrepareGameResult(GameType.PromoterMatchFightMode, 0, (MatchResult) null, false, false, (int) MonoSingleton<PCDataManager>.instance.LeaderScore, 0L, 0L, listReward, 0, 1);
      // Achievement checks run after the wealth and result are in place.
      AchievementManager.OnMatchEnd(Marlboro.MatchRound.MatchType.PromoterMatch);
      AchievementManager.OnLootedGold();
      AchievementManager.OnRefreshItem();
      AchievementManager.OnAlways();
    }
  }
}
