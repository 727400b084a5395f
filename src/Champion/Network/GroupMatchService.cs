/*
 * Sends the group-match requests to the server and reads what comes back. Every method builds a
 * JsonData request and sends it with MaldivesUnityController.Instance.SendPacket under a
 * "GroupMatch/..." service path. Its response delegate parses the ack only when result.isSuccess
 * is set, then passes the result to the optional callback, with null or default values on failure.
 * GameResult reads GameManager.player and GameManager.enemy directly, so both must be set when it
 * runs. When the match result succeeds, it also refreshes the profile, play log, rewards, time
 * boxes, shop products and division rankings before calling back.
 */
using System;
using Marlboro.GroupMatch;
using Marlboro.MatchRound;
using Marlboro.MatchBot;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using Champion.Advertisement;

namespace Champion.Network
{
	public static class GroupMatchService
	{
		/// <summary>
		/// Gives null for a null json; otherwise reads the GROUPMATCHINFO entry. RequestMatchInfo,
		/// GameResult and RequestRecharge all use it to parse their acks.
		/// </summary>
		private static GroupMatchInfo GetMatchInfo (JsonData json)
		{
			GroupMatchInfo groupMatch = null;
			
			if (json != null)
				groupMatch = json.ToObject<GroupMatchInfo> ("GROUPMATCHINFO");
			
			return groupMatch;
		}
		
		public static void RequestMatchInfo (Action<MaldivesResult, GroupMatchInfo> callback)
		{
			var service = "GroupMatch/RequestGroupMatchInfo";
		
			// The request has no payload. On failure the callback still runs, with a null
			// GroupMatchInfo.
			MaldivesUnityController.Instance.SendPacket (service, null, delegate(MaldivesResult result, JsonData req, JsonData ack) {
				
				GroupMatchInfo groupMatch = null;
				if (result.isSuccess) {
					groupMatch = GetMatchInfo (ack);
				}
				
				if (callback != null)
					callback (result, groupMatch);
			});
		}
		
		/// <summary>
		/// The ack reaches the caller unparsed and with no local state changes, so the caller must
		/// read whatever it needs from it.
		/// </summary>
		public static void StartGame (long memberIdx, Action<MaldivesResult, JsonData> callback)
		{
			var service = "GroupMatch/RequestMatchStart";
			
			var data = new JsonData ();
			data ["TARGET_MEMBER_IDX"] = memberIdx;
			
			MaldivesUnityController.Instance.SendPacket (service, data, delegate(MaldivesResult result, JsonData req, JsonData ack) {
				
				
				if (callback != null)
					callback (result, ack);
			});
		}
		
		/// <summary>
		/// On failure or a week change, matchResult and newMatch are null, starPointDelta is 0, and
		/// starPointNew is the LeaderScore read before the request.
		/// </summary>
		public delegate void OnGameResult (MaldivesResult result, MatchResult matchResult, GroupMatchInfo newMatch, int starPointNew, int starPointDelta, bool changeWeek);
		
		public static void GameResult (OnGameResult callback)
		{
			var service = "GroupMatch/RequestMatchResult";
			
			var data = new JsonData ();
			
			
			Character player = GameManager.player;
			Character enemy = GameManager.enemy;
			
			// Surrender wins over the win flag: a player who surrendered is reported as Surrended
			// even when isPlayerWin is true.
			eWinnerType winnerType = eWinnerType.Player;
			if (player.gameResultAttribute.isSurrender)
			{
				winnerType = eWinnerType.Surrended;
			}
			else
			{
				winnerType = (GameManager.instance.isPlayerWin) ? eWinnerType.Player : eWinnerType.Enemy;
			}
			
			// PlayedRoundTime is rounded up, so a total round time of 61.2 seconds is sent as 62.
			var analytics = new ChallengerMatchAnalytics() {
				PlayerLevel = PCDataManager.instance.level,
				EnemyLevel = GameManager.instance.searchedData.level,
				
				PlayerCurrentHP = (int)player.curHP,
				EnemyCurrentHP = (int)enemy.curHP,
				
				PlayerMaxHP = (int)player.maxHP,
				EnemyMaxHP = (int)enemy.maxHP,
				
				Winner = winnerType,
				
				PlayedRoundTime = (int)UnityEngine.Mathf.CeilToInt (GameTime.totalRoundTime),
				CurrentRoundCount = GameManager.instance.currentRoundCount,
				
				PlayerAnalytics = GameManager.player.gameResultAttribute,
				EnemyAnalytics = GameManager.enemy.gameResultAttribute,
				
				EnemyMemberIdx = GameManager.instance.searchedData.memberIdx,
				LootableGolds = GameManager.instance.searchedData.lootableGold,

				EnemyAiID = (short)GameManager.instance.searchedData.aiUID,
				
				isPerfectKo = GameManager.instance.isPerfect,
				isCleanKo = GameManager.instance.isCleanKO,
				
				ReplayVideoTape = ReplayManager.instance.currentRecord,
				isAutoPlaying = GameManager.autoMode
			};
			
			// Serializing to text and parsing it back turns the typed analytics object into a
			// JsonData tree that can be nested in the request.
			data["MATCH_ANALYTICS"] = JsonMapper.ToObject (JsonMapper.ToJson (analytics));
			data["USER_BATTLE_POINT"] = player.stats.levelTotal;
			data["NPC_BATTLE_POINT"] = enemy.stats.levelTotal;
			
			data["RESULT_DP"] = (int)player.curDP;
			data["ENEMY_RESULT_DP"] = (int)enemy.curDP;
			
			MaldivesUnityController.Instance.SendPacket (service, data, delegate(MaldivesResult result, JsonData req, JsonData ack) {

				MatchResult matchResult = null;
				DivisionRanking rank = null;
				GroupMatchInfo newMatch = null;

				bool changeWeek = false;
				// Read before sending, so this is the value reported whenever the ack is not
				// applied.
				int starPointNew = (int)PCDataManager.instance.LeaderScore;
				int starPointDelta = 0;
				
				if (result.isSuccess)
				{
					// When the week has changed, nothing in the ack is parsed or applied, and the
					// callback only learns changeWeek = true.
					changeWeek = DivisionLeagueManager.IsWeekChange (ack);
					
					if (!changeWeek)
					{
						matchResult = ack.ToObject<MatchResult> ("MATCH_RESULT");
						rank = DivisionRanking.Parse (ack ["RANKING_DATA"]);
						starPointDelta = (int)ack["ADD_TROPHY_COUNT"];
						newMatch = GetMatchInfo (ack);

						PCDataManager.instance.RefreshProfile (ack);
						PlayLogManager.instance.RefreshPlayLog (ack);
						
						RewardService.ApplyReward (matchResult.levelupReward);
						
						TimeBoxService.ResultChallengerMatch (ack);
						
						ShopService.RefreshPeriodProduct(ack,null);
						
						DivisionLeagueManager.instance.RefreshMyRanking();
						DivisionLeagueManager.instance.RefreshRankingList(rank);
						
						// Read again after RefreshProfile(ack) and the other refresh calls, so any
						// LeaderScore change they made is what the callback receives.
						starPointNew = (int)PCDataManager.instance.LeaderScore;
					}
				}
				
				if (callback != null)
					callback (result, matchResult, newMatch, starPointNew, starPointDelta, changeWeek);
			});
		}
		
		/// <summary>
		/// adid goes to AdService.Set together with the request object before sending. On success,
		/// the profile and the ad state are refreshed from the ack.
		/// </summary>
		public static void RequestRecharge (int? adid, Action<MaldivesResult, GroupMatchInfo> callback)
		{
			var data = new JsonData ();
			AdService.Set (data, adid);
			
			var service = "GroupMatch/RequestRecharge";
			
			MaldivesUnityController.Instance.SendPacket (service, data, delegate(MaldivesResult result, JsonData req, JsonData ack) {
				
				GroupMatchInfo groupMatch = null;
				if (result.isSuccess) {
					groupMatch = GetMatchInfo (ack);
					
					PCDataManager.instance.RefreshProfile(ack);
					AdManager.instance.Refresh(ack);
				}
				
				if (callback != null)
					callback (result, groupMatch);
				
			});
		}
		
		/// <summary>
		/// The member indices are sent as TARGET_MEMBERIDX_LIST. This is the only method here that
		/// also checks for a null ack before parsing; otherwise profiles stays null.
		/// </summary>
		public static void RequestMatchUserProfile (List<long> users, Action<MaldivesResult, List<MatchUserProfile>> callback)
		{
			var service = "GroupMatch/RequestMatchPlayerInfo";
			
			var data = new JsonData ();
			data.AddObject("TARGET_MEMBERIDX_LIST", users);
			
			MaldivesUnityController.Instance.SendPacket (service, data, delegate(MaldivesResult result, JsonData req, JsonData ack) {
				
				List<MatchUserProfile> profiles = null;
				
				if (result.isSuccess && ack != null)
				{
					profiles = ack.ToObject<List<MatchUserProfile>> ("PICKED_MATCHUSER_LIST");
				}
				
				if (callback != null)
					callback(result, profiles);
			});
		}
	}
}
