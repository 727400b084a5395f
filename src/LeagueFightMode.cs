/*
 * Runs a league fight on top of the shared PvP fight flow. At game start it starts the AI and
 * replay recording and notes whether a box slot is free. When the result is written, it copies the
 * opponent's stats, skills and three glove slots from searchedData into the enemy's result
 * attributes. It then sends the result to the server, whose callback does one of three things:
 * shows an error, shows the week-change popup and stops, or runs the full result path (win log,
 * play logs, looted gold, result screen, shop reset and achievement checks). The free-slot flag is
 * captured at start and only read later, inside that callback.
 */
using Champion.Game;
using Marlboro;
using Marlboro.Achievement;
using Marlboro.Clan;
using Marlboro.Notification;
using Marlboro.Rewards;
using Marlboro.Xml;
using MaldivesUnity;
using System.Collections.Generic;
using UnityEngine;
using LeagueSettingContainer = Marlboro.Xml.SettingContainer<Marlboro.Xml.Definitions.LeagueMode.LeagueModeType, Marlboro.DivisionLeague.LeagueSetting>;

/// <summary>
/// 리그 모드의 매치 수행 모드
/// </summary>
public class LeagueFightMode : PvPFightMode
{
    ///---------------------------------------------------------------------------------------------
    public LeagueFightMode()
        : base(GameType.LeagueFight)
    {
    }

    ///---------------------------------------------------------------------------------------------
    public override bool pausable
    {
        get
        {
            return true;
        }
    }

    ///---------------------------------------------------------------------------------------------
    public override Marlboro.MatchRound.MatchType matchType
    {
        get
        {
            return Marlboro.MatchRound.MatchType.League;
        }
    }

    ///---------------------------------------------------------------------------------------------
    protected override void StartGame()
    {
        base.StartGame();
        AiManager.OnGameStart();
        ReplayManager.instance.OnStartRecord();

        // Captured before the fight begins; the result callback passes this value as the argument
        // of the box action log when the player wins.
        LogManager.instance.IsGetReward = TimeBoxService.IsExistEmptySlot();
    }

    ///---------------------------------------------------------------------------------------------
    protected override void WriteGameResultEnemyData()
    {
        // Reads the opponent chosen during search, so searchedData must still be non-null when the
        // result is written.
        GameManager.enemy.gameResultAttribute.Stat = GameManager.instance.searchedData.stats;
        GameManager.enemy.gameResultAttribute.Skills = GameManager.enemy.GetAllSkillItem();
        GameManager.enemy.gameResultAttribute.equippedGlove = GameManager.instance.searchedData.equipGearItem;
        GameManager.enemy.gameResultAttribute.equippedGloveSlot1 = GameManager.instance.searchedData.GetGearItem( 1 );
        GameManager.enemy.gameResultAttribute.equippedGloveSlot2 = GameManager.instance.searchedData.GetGearItem(2);
    }

    ///---------------------------------------------------------------------------------------------
    protected override void RequestGameResult()
    {
        MatchService.GameResult( ( MaldivesResult result, Marlboro.MatchRound.MatchResult matchResult, Marlboro.DivisionLeague.DivisionRankingItem leaderScore, 
            long lootedGold, int curTrophy, int tropyDelta, int boxIdx, int boxCnt, long lootableGold, List<GameItemReward> rewards, List<Marlboro.UserData.PlayLog> refreshLogList, bool changeWeek) => 
        {
            // On failure nothing below runs; the base error handler decides what the player sees.
            if( result.isSuccess == false )
            {
                OnRequestGameResultError(result);
                return;
            }

            // 주차 변경시
            if (changeWeek == true)
            {
                // Returning here skips the result screen, the stored gold, the shop reset and
                // every achievement update for this match.
                DivisionLeagueManager.instance.ShowWeekChangePopup();
                return;
            }

            if (GameManager.instance.isPlayerWin == true)
                LogManager.instance.UserAction(LogBase.ActionName.GAME_GETBOX, LogManager.instance.IsGetReward.ToString());

            PlayLogManager.instance.RefreshPlayLog(refreshLogList);

            // Overwrites the opponent record's looted gold with the server's figure, so anything
            // reading searchedData afterwards sees the confirmed amount.
            GameManager.instance.searchedData.lootedGold = lootedGold;
            // The trophy delta is passed as the score change, and the server's looted and lootable
            // gold, rewards and box index go straight through to the result screen.
            GameManager.instance.PrepareGameResult(ModeId, tropyDelta, matchResult, false, changeWeek, curTrophy, lootedGold, lootableGold, rewards, 0, boxIdx);
            ShopService.ResetShopProductData();

            // Achievement checks run only after the result is prepared, in this fixed order,
            // tagged with the League type that matches this mode's matchType.
            AchievementManager.OnMatchEnd( Marlboro.MatchRound.MatchType.League );
            AchievementManager.OnLoseGuide();
            AchievementManager.OnLootedGold();
            AchievementManager.OnRefreshItem();
            AchievementManager.OnAlarm();
            AchievementManager.OnAlways();

            // Promoter match status is refreshed last, once all result data is in place.
            PromoterMatchManager.instance.UpdateStatus(true);
        });
    }
}
