/*
 * Live revenge fight against a player picked from the defense log. Recording starts together with
 * the game, so the match can be replayed later. The enemy's result data comes from the searched
 * opponent. The result is requested from RevengeService using the selected match log item, and on
 * success it feeds the result screen, play log, shop and achievements.
 */
using UnityEngine;
using System.Collections.Generic;
using MaldivesUnity;
using Marlboro.MatchRound;
using Marlboro.UserData;
using Marlboro.Rewards;

public class RevengeFightMode : PvPFightMode
{
    public RevengeFightMode() : base(GameType.RevengeFightMode) { }

    public override bool   pausable
    {
        get { return true; }
    }
    public override MatchType  matchType
    {
        get { return MatchType.REVENGE; }
    }

    protected override void StartGame()
    {
        base.StartGame();

        AiManager.OnGameStart();
        // Recording starts after base.StartGame and the AI start, so it covers the whole fight.
        MonoSingleton<ReplayManager>.instance.OnStartRecord();
    }

    /// <summary>
    /// Needs GameManager.searchedData to be set, because every field here is read from it,
    /// including gear slots 1 and 2.
    /// </summary>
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
        // With no selected match log item, no request is sent and the result screen is never
        // prepared.
        if (MonoSingleton<GameManager>.instance.selectedMatchLogItem != null)
        {
            RevengeService.RequestGameResult(MonoSingleton<GameManager>.instance.selectedMatchLogItem,
                delegate(MaldivesResult result, List<PlayLog> logList, MatchResult matchResult, long changedLeaderScore, bool changeWeek)
                {
                    if (!result.isSuccess)
                    {
                        OnRequestGameResultError(result);
                        return;
                    }

                    // The long score values are cast to int. In the default unchecked context,
                    // values outside the int range keep only their low 32 bits.
                    MonoSingleton<GameManager>.instance.PrepareGameResult(ModeId
                                                                        , (int)changedLeaderScore
                                                                        , matchResult
                                                                        , changeWeek: changeWeek
                                                                        , leaderScore: (int)MonoSingleton<PCDataManager>.instance.LeaderScore);
                    // Resets cached shop products, since the fight result may have changed what
                    // the shop offers.
                    ShopService.ResetShopProductData();
                    MonoSingleton<PlayLogManager>.instance.RefreshPlayLog(logList);
                    AchievementManager.OnMatchEnd(MatchType.REVENGE);
                    AchievementManager.OnLootedGold();
                    AchievementManager.OnRefreshItem();
                    AchievementManager.OnAlarm();
                    AchievementManager.OnAlways();
                });
        }
    }
    public override bool DismissMode()
    {
        // Always leaves for the menu, whatever screen came before.
        MonoSingleton<GameManager>.instance.Goto("Menu");
        return true;
    }
}
