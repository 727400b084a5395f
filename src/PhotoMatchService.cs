/*
 * Sends the two server calls around a photo match: fetching an opponent profile and reporting the
 * finished fight. GameResult reads the live player and enemy Character objects and GameManager
 * state, so it depends on that state still holding the match just played. It packs that state into
 * a MatchAnalytics object, adds both battle point totals, and posts them to
 * BaseMatch/requestGameResult.
 */
using UnityEngine;

using MaldivesUnity;
using MaldivesUnity.Core.MaldivesWWW;

using MaldivesUnity.LitJson;
using Marlboro.MatchRound;
using Marlboro.SystemMessage;
using Marlboro.MatchBot;
using Marlboro.UserData;
using Evdebex.Skill;
using Marlboro.Clan;
using Marlboro.Notification;

public class PhotoMatchService
{
    public delegate void OnRequestMatchPlayerData(MaldivesResult result, MatchUserProfile searchData);

    public static void RequestMatchPlayerData(OnRequestMatchPlayerData result)
    {
        MaldivesUnityController.Instance.SendPacket("BaseMatch/requestMatchPlayerData", null, (req_result, req, ack) =>
        {
            MatchUserProfile profile = null;
            // On failure the callback receives a null profile; on success the PICKED_NPC_DATA node
            // is mapped to a MatchUserProfile.
            if (req_result.isSuccess)
            {
                profile = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());
            }

            if (result != null)
            {
                result(req_result, profile);
            }
        });
    }


    public delegate void OnRequestMatchResult(MaldivesResult result);
        public static void GameResult(OnRequestMatchResult result)
        {
            Character playerData = GameManager.player;
            Character enemyData = GameManager.enemy;

            JsonData packetBody = new JsonData();

            eWinnerType winType = eWinnerType.PlayerWin;
            // A player surrender is reported as a draw whatever isPlayerWin says; otherwise that
            // flag picks PlayerWin or EnemyWin.
            if (playerData.gameResultAttribute.isSurrender)
            {
                winType = eWinnerType.Draw;
            }
            else
            {
                winType = GameManager.instance.isPlayerWin ? eWinnerType.PlayerWin : eWinnerType.EnemyWin;
            }

            // HP values are truncated to int, and the total round time is rounded up to a whole
            // number, so 12.1 becomes 13.
            MatchAnalytics matchAnalytics = new MatchAnalytics
            {
                PlayerLevel = PCDataManager.instance.level,
                EnemyLevel = GameManager.instance.searchedData.level,
                PlayerCurrentHP = (int)playerData.curHP,
                EnemyCurrentHP = (int)enemyData.curHP,
                PlayerMaxHP = (int)playerData.maxHP,
                EnemyMaxHP = (int)enemyData.maxHP,
                Winner = winType,
                PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
                CurrentRoundCount = GameManager.instance.currentRoundCount,
                PlayerAnalytics = GameManager.player.gameResultAttribute,
                EnemyAnalytics = GameManager.enemy.gameResultAttribute,
                isPerfectKo = GameManager.instance.isPerfect,
                isCleanKo = GameManager.instance.isCleanKO


            };

            // The analytics object is serialized and parsed back into a JsonData node so it can
            // nest inside the packet body.
            packetBody["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(matchAnalytics));
            packetBody["USER_BATTLE_POINT"] = playerData.stats.levelTotal;
            packetBody["NPC_BATTLE_POINT"] = enemyData.stats.levelTotal;

            // Only the result status reaches the caller; the ack is not read.
            MaldivesUnityController.Instance.SendPacket("BaseMatch/requestGameResult", packetBody, (game_result, req, ack) =>
            {
                if (result != null)
                {
                    result(game_result);
                }
            });
        }
}
