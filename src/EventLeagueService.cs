/*
 * Client calls for an event league: fetching the league definition, difficulties, NPCs and
 * progress; fetching progress alone; starting a match; and reporting a finished match. Requests go
 * out through SendPacket, and listeners parse each reply with JsonMapper before invoking an
 * optional callback. Starting and finishing a match also update shared client state: the profile
 * through PCDataManager, gacha tickets through MaldivesGacha, and rewards through RewardService.
 * GameResult reads the finished match from GameManager, Character, Npc and GameTime, so what it
 * sends reflects whatever those hold at the moment it is called.
 */
using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using Marlboro.UserData;
using System.Collections.Generic;
using UnityEngine;

public class EventLeagueService
{
	/// <summary>
	/// The info and list arguments are null when the request failed.
	/// </summary>
	public delegate void OnGetEventLeague (MaldivesResult result,
		Marlboro.EventLeague.EventLeagueInfo event_info, List<Marlboro.EventLeague.EventLeagueDifficultyInfo> difficulty_info, List<Marlboro.EventLeague.EventLeagueNpc> npc_info, List<Marlboro.EventLeague.EventLeagueProgress> progress_info);

	public delegate void OnGetEventLeagueProgress (MaldivesResult result,
		List<Marlboro.EventLeague.EventLeagueProgress> progress);
		
	public delegate void OnStartGame (MaldivesResult result, Marlboro.Gacha.GachaTicketHoldingAmount remain);
	public delegate void OnGameResult (MaldivesResult result, List<PlayLog> playLogList, Marlboro.MatchRound.MatchResult matchResult, List<Marlboro.EventLeague.EventLeagueProgress> clear_progress);


	/// <summary>
	/// Debug buttons that fire each request with fixed ids and a null callback; being static, it
	/// can be called from any OnGUI pass.
	/// </summary>
	static public void OnGUI ()
	{
		if (GUILayout.Button ("get event league info"))
			EventLeagueService.GetEventLeague (null);

		if (GUILayout.Button ("get event progress"))
			EventLeagueService.GetEventLeagueProgress (null);

		if (GUILayout.Button ("start game"))
			EventLeagueService.StartGame (1000, 1, 1010, null);

		if (GUILayout.Button ("result game"))
			EventLeagueService.GameResult (1000, 1, 1010, 1011, null);
	}


	public static void GetEventLeague (OnGetEventLeague result)
	{
		// These locals are captured by the listener, so they are filled only when the reply
		// arrives; each call gets its own set.
		Marlboro.EventLeague.EventLeagueInfo event_info = null;
		List<Marlboro.EventLeague.EventLeagueDifficultyInfo> difficulty_info = null;
		List<Marlboro.EventLeague.EventLeagueNpc> npc_info = null;
		List<Marlboro.EventLeague.EventLeagueProgress> progress_info = null;

		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener ((download_result, req, ack) =>
		{
			if(download_result.isSuccess == true)
			{
				event_info = JsonMapper.ToObject<Marlboro.EventLeague.EventLeagueInfo>(ack["EVENT_LEAGUE_INFO"].ToJson());
				difficulty_info = JsonMapper.ToObject<List<Marlboro.EventLeague.EventLeagueDifficultyInfo> >(ack["EVENT_LEAGUE_DIFFICULTY_INFO"].ToJson());
				npc_info = JsonMapper.ToObject<List<Marlboro.EventLeague.EventLeagueNpc> >(ack["EVENT_LEAGUE_NPC"].ToJson());
				progress_info = JsonMapper.ToObject<List<Marlboro.EventLeague.EventLeagueProgress> >(ack["EVENT_LEAGUE_PROGRESS"].ToJson());
			}
			
			if(result != null)
				result(download_result, event_info, difficulty_info, npc_info, progress_info);
		});
		
		MaldivesUnityController.Instance.SendPacket( "EventLeague/RequestEventLeague", new JsonData(), listener);
	}

	public static void GetEventLeagueProgress (OnGetEventLeagueProgress result)
	{
		List<Marlboro.EventLeague.EventLeagueProgress> progress = null;

		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener ((download_result, req, ack) =>
		{
			if(download_result.isSuccess == true)
			{
				progress = JsonMapper.ToObject<List<Marlboro.EventLeague.EventLeagueProgress> >(ack["EVENT_LEAGUE_PROGRESS"].ToJson());
			}
			
			if(result != null)
				result(download_result, progress);
		});

		MaldivesUnityController.Instance.SendPacket( "EventLeague/RequestEventLeagueProgress", new JsonData(), listener);
	}

	public static void StartGame (int event_id, byte event_dificulty, int event_npc_id, OnStartGame result)
	{
		JsonData json = new JsonData();
		json["EVENT_ID"] = event_id;
		json["EVENT_DIFFICULTY"] = event_dificulty;
		json["EVENT_NPC_ID"] = event_npc_id;

		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener( (start_result, req, ack) =>
		{
			Marlboro.Gacha.GachaTicketHoldingAmount remain = null;

			if(start_result.isSuccess == true)
			{
				// The whole reply, not a USER_DATA sub-object, is passed to RefreshProfile here.
				PCDataManager.instance.RefreshProfile(ack, true);

				remain = JsonMapper.ToObject<Marlboro.Gacha.GachaTicketHoldingAmount>(ack["AP_REMAIN_INFO"].ToJson());

				// The ticket count is refreshed only when AP_REMAIN_INFO parses to a non-null
				// object; remain is still passed to the callback either way.
				if(remain != null)
					MaldivesGacha.Instance.RefreshTIcket(remain);
			}

			if(result != null)
				result(start_result, remain);
		});
		
		MaldivesUnityController.Instance.SendPacket( "EventLeague/requestGameStart", json, listener);
	}

	public static void GameResult (int event_id, byte event_difficulty, int event_npc_id, int next_npc_id, OnGameResult result)
	{
		// Player and enemy are read from static GameManager fields at call time.
		Character player = GameManager.player;
		Character enemy = GameManager.enemy;

		JsonData json = new JsonData();
		// The analytics object snapshots the match before sending. HP, levels and NPC level are
		// cast to int, and round time is rounded up, so 12.1 seconds is sent as 13.
		Marlboro.MatchRound.EventMatchAnalytics match_analytics = new Marlboro.MatchRound.EventMatchAnalytics ()
		{
			EventID = event_id,
			EventDifficulty = event_difficulty,
			EventNpcID = event_npc_id,

			PlayerLevel = (int)PCDataManager.instance.level,
			EnemyLevel = (int)Npc.instance.selected.level,
			PlayerCurrentHP = (int)player.curHP,
			EnemyCurrentHP = (int)enemy.curHP,
			PlayerMaxHP = (int)player.maxHP,
			EnemyMaxHP = (int)enemy.maxHP,

			Winner = GameManager.instance.isPlayerWin ? Marlboro.MatchRound.eWinnerType.PLAYER : Marlboro.MatchRound.eWinnerType.ENEMY,
			PlayedRoundTime = Mathf.CeilToInt(GameTime.totalRoundTime),
			CurrentRoundCount = GameManager.instance.currentRoundCount,

			PlayerAnalytics = GameManager.player.gameResultAttribute,
			EnemyAnalytics = GameManager.enemy.gameResultAttribute,

			isAutoPlaying = GameManager.autoMode,
			isPerfectKo = GameManager.instance.isPerfect,
			isCleanKo = GameManager.instance.isCleanKO
		};

		// Serializing and then parsing again turns the typed object into a JsonData tree that can
		// be nested inside the request body.
		json["MATCH_ANALYTICS"] =  JsonMapper.ToObject ( JsonMapper.ToJson( match_analytics ) );
	
		MaldivesWWW.ResultListener listener = new MaldivesWWW.ResultListener( (download_result, req, ack) =>
		{
			Marlboro.MatchRound.MatchResult match_result = null;
			List<Marlboro.EventLeague.EventLeagueProgress> clear_progress = null;
			List<PlayLog> playLog_list = null;

			if(download_result.isSuccess == true)
			{
				// Each reply section is optional. A missing key leaves only its matching argument
				// null, and the other sections are still parsed.
				if (ack.ContainsKey("MATCH_RESULT"))
				{
					match_result = JsonMapper.ToObject<Marlboro.MatchRound.MatchResult>(ack["MATCH_RESULT"].ToJson ());
				}

				if (ack.ContainsKey("EVENT_LEAGUE_PROGRESS"))
				{
					clear_progress = JsonMapper.ToObject<List<Marlboro.EventLeague.EventLeagueProgress> > (ack["EVENT_LEAGUE_PROGRESS"].ToJson());
				}

				if (ack.ContainsKey("PLAY_LOG_LIST"))
				{
					playLog_list = ack["PLAY_LOG_LIST"].ParseArray<PlayLog>();
				}

				// The profile is refreshed before rewards are applied and before the callback
				// runs.
				PCDataManager.instance.RefreshProfile(ack["USER_DATA"], true);

				if (match_result != null)
				{
					// Level-up and winning-bonus rewards are applied only when MATCH_RESULT was
					// present in the reply.
					RewardService.ApplyReward(match_result.levelupReward);
					RewardService.ApplyReward(match_result.winningBonusReward);
				}
			}
			
			if(result != null)
				result(download_result, playLog_list, match_result, clear_progress);
		});
		
		MaldivesUnityController.Instance.SendPacket( "EventLeague/requestGameResult", json, listener);
	}
	
}
