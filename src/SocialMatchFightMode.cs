/*
 * Runs a social match as a PvP fight. Starting the game begins AI and replay recording, and the
 * enemy's result data comes from the searched opponent data. The result is requested from the
 * social match service. On success the result is prepared with the friend point change, the match
 * result and the week change flag, followed by achievement checks. On failure a server error popup
 * ends the game when clicked. Dismissing the mode sends the game to the menu.
 */
using System.Collections.Generic;
using Champion.SceneManagement;
using Marlboro.GameItem;
using Marlboro.MatchRound;
using Marlboro.Rewards;
using MaldivesUnity;

public class SocialMatchFightMode : PvPFightMode
{
  public SocialMatchFightMode()
    : base(GameType.SocialMatchFightMode)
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
      return Marlboro.MatchRound.MatchType.SocialMatch;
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
    SocialMatchService.RequestGameResult((SocialMatchService.OnMatchResult) ((result, changedFriendPoint, matchResult, changeWeek) =>
    {
      if (!result.isSuccess)
      {
        // EndGameOnError runs only after the popup's button is clicked, not right away.
        UIPopupShortcut.CreateServerRequestFailed(result, (UIPopupActivity.OnClickAction) (() => this.EndGameOnError()));
      }
      else
      {
        // changeWeek fills the flag slot where the photo and promoter modes pass false.
        MonoSingleton<GameManager>.instance.PrepareGameResult(this.ModeId, changedFriendPoint, matchResult, false, changeWeek, 1, 1L, 1L, (List<GameItemReward>) null, 0, 1);
        AchievementManager.OnMatchEnd(Marlboro.MatchRound.MatchType.SocialMatch);
        AchievementManager.OnLoseGuide();
        AchievementManager.OnLootedGold();
        AchievementManager.OnAlways();
      }
    }));
  }

  public override bool DismissMode()
  {
    // The Menu scene is requested first, and true is then returned to mark the dismiss as
    // accepted.
    MonoSingleton<GameManager>.instance.Goto("Menu");
    return true;
  }
}
