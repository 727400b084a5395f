/*
 * Client side of the promoter match flow: fetching match info and the enemy profile, marking the
 * game start, reporting the result, and claiming an ad bonus. Each call posts to a PromoterMatch
 * endpoint and, in the reply, maps named ack fields to typed objects. Those objects stay null when
 * the request failed or the field is absent. RequestMatchResult and RequestMatchBonus also update
 * local managers from a successful reply.
 */
using UnityEngine;

using System;
using MaldivesUnity;
using MaldivesUnity.Core.MaldivesWWW;

using MaldivesUnity.LitJson;
using System.Collections.Generic;
using Marlboro.Rewards;
using Marlboro.UserData;
using Marlboro.MatchRound;
using Marlboro.MatchBot;
using Marlboro.PromoterMatch;

public class PromoterMatchService
{
    public delegate void OnResultMatchInfo(MaldivesResult result, PromoterMatchInfo info);
    public static void RequestMatchInfo(OnResultMatchInfo result)
    {
        MaldivesUnityController.Instance.SendPacket("PromoterMatch/RequestPromoterMatchInfo", null, (req_result, req, ack) =>
        {
            PromoterMatchInfo info = null;
            // Both the success flag and the key are checked, so a successful result can still
            // arrive with null info when the ack has no PROMOTERMATCH_INFO.
            if (req_result.isSuccess)
            {
                if(ack.ContainsKey("PROMOTERMATCH_INFO"))
                {
                    info = JsonMapper.ToObject<PromoterMatchInfo>(ack["PROMOTERMATCH_INFO"].ToJson());
                }
            }

            if (result != null)
            {
                result(req_result, info);
            }
        });
    }

    public delegate void OnResultMatchEnemyInfo(MaldivesResult result, MatchUserProfile profile);
    public static void RequestMatchEnemyInfo(OnResultMatchEnemyInfo result)
    {
        MaldivesUnityController.Instance.SendPacket("PromoterMatch/RequestPromoterMatchEnemyInfo", null, (req_result, req, ack) =>
        {
            MatchUserProfile profile = null;
            if (req_result.isSuccess)
            {
                // As above, a successful reply without PICKED_NPC_DATA yields a null profile.
                if (ack.ContainsKey("PICKED_NPC_DATA"))
                {
                    profile = JsonMapper.ToObject<MatchUserProfile>(ack["PICKED_NPC_DATA"].ToJson());
                }
            }

            if (result != null)
            {
                result(req_result, profile);
            }
        });
    }

    public delegate void OnRequestMatchStart(MaldivesResult result);
    public static void RequestMatchStart(OnRequestMatchStart result)
    {
        MaldivesUnityController.Instance.SendPacket("PromoterMatch/RequestGameStart", null, (req_result, req, ack) =>
        {
            if (result != null)
            {
                result(req_result);
            }
        });
    }

    public delegate void OnRequestMatchResult(MaldivesResult result, List<GameItemReward> listReward, PlayerWealth playerWealth);
    public static void RequestMatchResult(OnRequestMatchResult result)
    {
        Character playerData = GameManager.player;
        Character enemyData = GameManager.enemy;
        JsonData packetBody = new JsonData();

        // The enemy level is read from Npc.instance.selected, while the enemy member index comes
        // from GameManager.searchedData. HP values are truncated to int and round time is rounded
        // up.
        PromotoMatchAnalytics promoterMatchAnalytics = new PromotoMatchAnalytics
        {
            EnemyMemberIdx = GameManager.instance.searchedData.memberIdx,
            PlayerLevel = PCDataManager.instance.level,
            EnemyLevel = Npc.instance.selected.level,
            PlayerCurrentHP = (int)playerData.curHP,
            EnemyCurrentHP = (int)enemyData.curHP,
            PlayerMaxHP = (int)playerData.maxHP,
            EnemyMaxHP = (int)enemyData.maxHP,
            Winner = GameManager.instance.isPlayerWin ? eWinnerType.PlayerWin : eWinnerType.EnemyWin,
            PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
            CurrentRoundCount = GameManager.instance.currentRoundCount,
            PlayerAnalytics = GameManager.player.gameResultAttribute,
            EnemyAnalytics = GameManager.enemy.gameResultAttribute,
            isAutoPlaying = GameManager.autoMode,
            isPerfectKo = GameManager.instance.isPerfect,
            isCleanKo = GameManager.instance.isCleanKO,
            ReplayVideoTape = ReplayManager.instance.currentRecord,
            UnexpectedMissionGroup = 0,
        };

        packetBody["MATCH_ANALYTICS"] = JsonMapper.ToObject(JsonMapper.ToJson(promoterMatchAnalytics));
        // IS_WIN repeats the win flag outside the analytics block. The DP values are truncated to
        // int, so 37.9 is sent as 37.
        packetBody["IS_WIN"] = GameManager.instance.isPlayerWin ? true : false;
        packetBody["RESULT_DP"] = (int)playerData.curDP;
        packetBody["ENEMY_RESULT_DP"] = (int)enemyData.curDP;

        MaldivesUnityController.Instance.SendPacket("PromoterMatch/RequestGameResult", packetBody, (req_result, req, ack) =>
        {
            PlayerWealth playerWealth = null;
            List<GameItemReward> listReward = null;

            if (req_result.isSuccess)
            {
                // The profile refresh takes the whole ack and runs before the wealth and reward
                // fields are parsed.
                PCDataManager.instance.RefreshProfile(ack, true);

                if (ack.ContainsKey("WEALTH_DATA"))
                {
                    playerWealth = JsonMapper.ToObject<PlayerWealth>(ack["WEALTH_DATA"].ToJson());
                }

                if (ack.ContainsKey("PROMOTERMATCH_REWARD"))
                {
                    listReward = JsonMapper.ToObject<List<GameItemReward>>(ack["PROMOTERMATCH_REWARD"].ToJson());
                }

                // Promoter status is updated only after a successful result, following the profile
                // refresh.
                PromoterMatchManager.instance.UpdateStatus(true);
            }

            if (result != null)
            {
                // On failure the caller gets null for both the rewards and the wealth.
                result(req_result, listReward, playerWealth);
            }
        });
    }

    public static void RequestMatchBonus(int adId, Action<MaldivesResult> callback)
    {
        JsonData packetBody = new JsonData();

        // AdService.Set is given the still-empty body and adId to fill before the request goes
        // out.
        AdService.Set(packetBody, adId);

        MaldivesUnityController.Instance.SendPacket("PromoterMatch/RequestAdBonus", packetBody, (result, req, ack) =>
        {
            if(result.isSuccess)
            {
                // The ad manager is refreshed from the ack only on success; the callback runs
                // either way.
                Champion.Advertisement.AdManager.instance.Refresh(ack);
            }

            if(callback != null)
            {
                callback.Invoke(result);
            }
        });
    }
}
