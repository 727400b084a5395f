/*
 * Client side of the arcade match flow: reading the player's own and friends' clear progress,
 * announcing a match start against an NPC mission level, and reporting the finished match.
 * Requests go through SendPacket, and results come back through optional delegates, with null data
 * on failure. GameResult reads the live match from GameManager, Npc and GameTime, so it must run
 * while that match state is still in place.
 */
using System;
using System.Collections.Generic;
using MaldivesUnity;
using MaldivesUnity.LitJson;
using Marlboro.MatchRound;
using Marlboro.Npc;
using Marlboro.UserData;
using UnityEngine;

public class ArcadeService
{
	public delegate void OnFriendArcadeProgress(MaldivesResult result, List<FriendClearProgress> progress);

	public delegate void OnArcadeProgress(MaldivesResult result, List<ArcadeClearProgress> progress);

	public delegate void OnStartGame(MaldivesResult result);

	public delegate void OnGameResult(MaldivesResult result, List<PlayLog> playLogList, MatchResult matchResult, ArcadeClearProgress clearNpc);

	/// <summary>
	/// Methods marked TestMethod that fire each request with a null callback and sample ids.
	/// </summary>
	[TestMethod]
	public void GetFriendArcadeProgressTest()
	{
		GetFriendArcadeProgress(null);
	}

	[TestMethod]
	public void GetArcadeProgressTest()
	{
		GetArcadeProgress(null);
	}

	[TestMethod]
	public void StartGameTest()
	{
		StartGame(1000, 1, null);
	}

	[TestMethod]
	public void GameResultTest()
	{
		GameResult(1000, null);
	}

	public static void GetFriendArcadeProgress(OnFriendArcadeProgress result)
	{
		MaldivesUnityController.Instance.SendPacket("ArcadeMatch/requestFriendClearProgress", new JsonData(), delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<FriendClearProgress> progress = null;
			if (download_result.isSuccess)
			{
				// ParseArray maps the friend list directly. GetArcadeProgress below instead loops
				// element by element after DeclareArray and leaves its list null if CLEAR_PROGRESS
				// is not an array.
				progress = ack["FRIEND_CLEAR_PROGRESS"].ParseArray<FriendClearProgress>();
			}
			result?.Invoke(download_result, progress);
		});
	}

	public static void GetArcadeProgress(OnArcadeProgress result)
	{
		MaldivesUnityController.Instance.SendPacket("ArcadeMatch/requestClearProgress", new JsonData(), delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			List<ArcadeClearProgress> progressList = null;
			if (download_result.isSuccess)
			{
				JsonData jsonData = ack["CLEAR_PROGRESS"];
				jsonData.DeclareArray();
				if (jsonData.IsArray)
				{
					progressList = new List<ArcadeClearProgress>();
					for (int index = 0; index < jsonData.Count; index++)
					{
						ArcadeClearProgress item = JsonMapper.ToObject<ArcadeClearProgress>(jsonData[index].ToJson());
						progressList.Add(item);
					}
				}
			}
			result?.Invoke(download_result, progressList);
		});
	}

	public static void StartGame(int npc_id, int mission_level, OnStartGame result)
	{
		JsonData jsonData = new JsonData();
		jsonData["NPC_ID"] = npc_id;
		jsonData["MISSION_LEVEL"] = mission_level;
		MaldivesUnityController.Instance.SendPacket("ArcadeMatch/requestGameStart", jsonData, delegate(MaldivesResult start_result, JsonData req, JsonData ack)
		{
			if (start_result.isSuccess)
			{
				// A successful start refreshes the profile from the whole reply before the
				// callback runs.
				PCDataManager.instance.RefreshProfile(ack);
			}
			result?.Invoke(start_result);
		});
	}

	public static void GameResult(int npc_id, OnGameResult result)
	{
		Character player = GameManager.player;
		Character enemy = GameManager.enemy;
		JsonData jsonData = new JsonData();
		// NpcID is cast to short, so only ids up to 32767 travel intact. Round time is rounded up,
		// so 61.2 seconds is sent as 62. Mission level and enemy level come from Npc's current
		// selection, not from npc_id.
		ArcadeMatchAnalytics arcadeMatchAnalytics = new ArcadeMatchAnalytics
		{
			NpcID = (short)npc_id,
			PlayedMissionLevel = Npc.instance.selectedMission.MissionLevel,
			PlayerLevel = PCDataManager.instance.level,
			EnemyLevel = Npc.instance.selected.level,
			PlayerCurrentHP = (int)player.curHP,
			EnemyCurrentHP = (int)enemy.curHP,
			PlayerMaxHP = (int)player.maxHP,
			EnemyMaxHP = (int)enemy.maxHP,
			Winner = (GameManager.instance.isPlayerWin ? eWinnerType.Player : eWinnerType.Enemy),
			PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
			CurrentRoundCount = GameManager.instance.currentRoundCount,
			PlayerAnalytics = GameManager.player.gameResultAttribute,
			EnemyAnalytics = GameManager.enemy.gameResultAttribute,
			isAutoPlaying = GameManager.autoMode,
			isPerfectKo = GameManager.instance.isPerfect,
			isCleanKo = GameManager.instance.isCleanKO
		};
		// If turning the analytics into JsonData throws, no packet is sent and the callback gets a
		// client-side FATAL error with null data. An empty or null conversion instead just omits
		// MATCH_ANALYTICS, and the request still goes out.
		try
		{
			string json = JsonMapper.ToJson(arcadeMatchAnalytics);
			if (!string.IsNullOrEmpty(json))
			{
				JsonData analyticsJson = JsonMapper.ToObject(json);
				if (analyticsJson != null)
				{
					jsonData["MATCH_ANALYTICS"] = analyticsJson;
				}
			}
		}
		catch (Exception)
		{
			if (result != null)
			{
				MaldivesResult errorResult = MaldivesResult.CreateError(MaldivesResult.ErrorLevel.FATAL, MaldivesResult.ErrorTag.CLIENT, 10000);
				result.Invoke(errorResult, null, null, null);
			}
			return;
		}
		MaldivesUnityController.Instance.SendPacket("ArcadeMatch/requestGameResult", jsonData, delegate(MaldivesResult download_result, JsonData req, JsonData ack)
		{
			MatchResult matchResult = null;
			ArcadeClearProgress arcadeClearProgress = null;
			List<PlayLog> list = null;
			if (download_result.isSuccess)
			{
				// MATCH_RESULT, CLEAR_NPC and PLAY_LOG_LIST are each optional and stay null when
				// absent, while USER_DATA is read unconditionally.
				if (ack.ContainsKey("MATCH_RESULT"))
				{
					matchResult = JsonMapper.ToObject<MatchResult>(ack["MATCH_RESULT"].ToJson());
				}
				if (ack.ContainsKey("CLEAR_NPC"))
				{
					arcadeClearProgress = JsonMapper.ToObject<ArcadeClearProgress>(ack["CLEAR_NPC"].ToJson());
				}
				if (ack.ContainsKey("PLAY_LOG_LIST"))
				{
					list = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
				}
				PCDataManager.instance.RefreshProfile(ack["USER_DATA"]);
				// Level-up and winning-bonus rewards are applied only when a match result arrived,
				// and only after the profile refresh.
				if (matchResult != null)
				{
					RewardService.ApplyReward(matchResult.levelupReward);
					RewardService.ApplyReward(matchResult.winningBonusReward);
				}
			}
			// The callback receives the play log list, then the match result, then the cleared NPC
			// progress.
			result?.Invoke(download_result, list, matchResult, arcadeClearProgress);
		});
	}
}
