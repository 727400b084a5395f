// Stands in for the game's server: the group match (studio championship) of the league's records. A member's day
// (DATA GROUPMATCHINFO, which the game data hands out too): the rivals drawn for it (the seed's opponents and the other
// members nearest its league score), the fights and recharges used, and the next UTC midnight, when it starts anew.
// The seed's groupMatch section holds the rivals drawn, the fights a day, the recharges a day and their cash price.
//   GroupMatch/RequestGroupMatchInfo -> GROUPMATCHINFO {TARGET_MEMBER_IDX_LIST, MATCH_COUNT, RECHARGE_COUNT, RESET_TIME}
//   GroupMatch/RequestMatchPlayerInfo TARGET_MEMBERIDX_LIST -> PICKED_MATCHUSER_LIST (the rivals as MatchUserProfile,
//     each with the AcquirableLeaderScore a win over it brings)
//   GroupMatch/RequestMatchStart TARGET_MEMBER_IDX -> USER_DATA, GAME_PLAY_DATA (none): a rival of the day, a fight
//     left today; costs the seed's AP.
//   GroupMatch/RequestMatchResult MATCH_ANALYTICS{Winner} -> CHANGE_WEEKIDX, MATCH_RESULT, ADD_TROPHY_COUNT,
//     RANKING_DATA, GROUPMATCHINFO, PLAY_LOG_LIST, USER_DATA: the fight counts; a win adds the rival's score, a loss
//     (or a surrender) takes the seed's loseScore off; new rivals are drawn (not the one just fought).
//   GroupMatch/RequestRecharge AD_ID? -> GROUPMATCHINFO, USER_DATA: when the day's fights are used up and a recharge
//     is left, gives them back, for the ad just watched (a view of the member's ad unit, AD_INFO_LIST) or for the
//     seed's price.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RecordsGroupMatch
	{
		public static void Register(Routes routes)
		{
			routes.Post("GroupMatch/RequestGroupMatchInfo", RecordsGroupMatch.Info, changes: true);
			routes.Post("GroupMatch/RequestMatchPlayerInfo", RecordsGroupMatch.PlayerInfo);
			routes.Post("GroupMatch/RequestMatchStart", RecordsGroupMatch.Start, changes: true);
			routes.Post("GroupMatch/RequestMatchResult", RecordsGroupMatch.Result, changes: true);
			routes.Post("GroupMatch/RequestRecharge", RecordsGroupMatch.Recharge, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "groupMatch");
		}

		//--------------------------------------------------------------
		// Rivals
		//--------------------------------------------------------------
		/// <summary>
		/// A rival as the client reads it: no gold; the clan skill slot one object (an empty list is none); the score
		/// a win over it brings (more against a better one).
		/// </summary>
		private static JsonObject Rival(Call call, Member me, JsonObject candidate)
		{
			JsonObject match = Json.Section(call.State.Doc, "match");
			JsonObject rival = Json.CopyObject(candidate);
			rival.Remove("Gold");
			if (Json.Get(rival, "ClanSkillSlot") is JsonArray)
			{
				rival["ClanSkillSlot"] = null;
			}
			long gap = Json.Long(rival, "SCORE") - me.LeagueScore;
			rival["AcquirableLeaderScore"] = Math.Clamp(Json.Long(match, "winScore", 20) + gap / 10, Json.Long(match, "minWinScore", 5), Json.Long(match, "maxWinScore", 40));
			return rival;
		}

		private static DateTime NextReset()
		{
			return DateTime.UtcNow.Date.AddDays(1);
		}

		/// <summary>
		/// The rivals nearest the member's score, but the one left out; best score first.
		/// </summary>
		private static JsonArray Draw(Call call, Member me, long leftOut)
		{
			List<JsonObject> candidates = MatchService.Candidates(call, me).FindAll((JsonObject c) => Json.Long(c, "MemberIdx") != leftOut);
			long score = me.LeagueScore;
			candidates.Sort((JsonObject a, JsonObject b) => Math.Abs(Json.Long(a, "SCORE") - score).CompareTo(Math.Abs(Json.Long(b, "SCORE") - score)));
			int count = Math.Min(candidates.Count, Json.Int(RecordsGroupMatch.Settings(call), "rivals", 3));
			List<JsonObject> drawn = candidates.GetRange(0, count);
			drawn.Sort((JsonObject a, JsonObject b) => Json.Long(b, "SCORE").CompareTo(Json.Long(a, "SCORE")));
			JsonArray list = new JsonArray();
			foreach (JsonObject rival in drawn)
			{
				list.Add(Json.Long(rival, "MemberIdx"));
			}
			return list;
		}

		/// <summary>
		/// The member's group match day, started anew (rivals drawn, nothing used) when it has none or its day is over.
		/// </summary>
		private static JsonObject Day(Call call, Member me)
		{
			JsonObject day = Json.Object(me.Data, "GROUPMATCHINFO");
			if (day == null || Json.Long(day, "RESET_TIME") <= DateTime.UtcNow.Ticks)
			{
				day = Json.NewObject();
				day["TARGET_MEMBER_IDX_LIST"] = RecordsGroupMatch.Draw(call, me, 0);
				day["MATCH_COUNT"] = 0;
				day["RECHARGE_COUNT"] = 0;
				day["RESET_TIME"] = RecordsGroupMatch.NextReset().Ticks;
				me.Data["GROUPMATCHINFO"] = day;
			}
			return day;
		}

		private static JsonObject Info(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["GROUPMATCHINFO"] = Json.CopyObject(RecordsGroupMatch.Day(call, call.Boxer));
			return answer;
		}

		private static JsonObject PlayerInfo(Call call)
		{
			Member me = call.Boxer;
			List<JsonObject> candidates = MatchService.Candidates(call, me);
			JsonArray profiles = new JsonArray();
			foreach (JsonNode node in Json.List(call.Body, "TARGET_MEMBERIDX_LIST"))
			{
				long idx = Json.Long(node);
				JsonObject candidate = candidates.Find((JsonObject c) => Json.Long(c, "MemberIdx") == idx);
				if (candidate != null)
				{
					profiles.Add(RecordsGroupMatch.Rival(call, me, candidate));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["PICKED_MATCHUSER_LIST"] = profiles;
			return answer;
		}

		//--------------------------------------------------------------
		// Fight
		//--------------------------------------------------------------
		private static JsonObject Start(Call call)
		{
			Member me = call.Boxer;
			JsonObject settings = RecordsGroupMatch.Settings(call);
			JsonObject day = RecordsGroupMatch.Day(call, me);
			long target = Json.Long(call.Body, "TARGET_MEMBER_IDX");
			bool drawn = false;
			foreach (JsonNode node in Json.List(day, "TARGET_MEMBER_IDX_LIST"))
			{
				drawn |= Json.Long(node) == target;
			}
			if (!drawn)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, target + " is not a rival of the day");
			}
			if (Json.Int(day, "MATCH_COUNT") >= Json.Int(settings, "matchCount", 5))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no group match left today");
			}
			JsonObject candidate = MatchService.Candidates(call, me).Find((JsonObject c) => Json.Long(c, "MemberIdx") == target);
			if (candidate == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the rival " + target + " is gone");
			}
			long cost = Json.Long(Json.Section(call.State.Doc, "match"), "apCost");
			long ap = Json.Long(me.User, "AP");
			if (ap < cost)
			{
				throw new ServerError(ErrorCode.NotEnoughAp, "not enough AP: " + ap + " < " + cost);
			}
			me.User["AP"] = ap - cost;

			JsonObject rival = RecordsGroupMatch.Rival(call, me, candidate);
			JsonObject match = Json.NewObject();
			match["STATE"] = "group fighting";
			match["ENEMY_MEMBER_IDX"] = target;
			match["ENEMY_LEVEL"] = Json.Int(rival, "UserLevel", 1);
			match["ACQUIRABLE_SCORE"] = Json.Long(rival, "AcquirableLeaderScore");
			match["WEEK"] = LobbyService.Week(call.State);
			me.Record["MATCH"] = match;

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["GAME_PLAY_DATA"] = null;
			return answer;
		}

		private static JsonObject Result(Call call)
		{
			Member me = call.Boxer;
			JsonObject matchSettings = Json.Section(call.State.Doc, "match");
			JsonObject match = Json.Object(me.Record, "MATCH");
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (match == null || Json.String(match, "STATE") != "group fighting")
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no group match started");
			}
			if (analytics == null || Json.Get(analytics, "Winner") == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no MATCH_ANALYTICS.Winner");
			}
			string winner = Json.String(analytics, "Winner", string.Empty);
			long number;
			bool won = long.TryParse(winner, out number) ? number == Json.Long(matchSettings, "winnerPlayer", 0) : string.Equals(winner, "Player", StringComparison.OrdinalIgnoreCase);
			me.Record.Remove("MATCH");
			if (Json.Int(match, "WEEK") != LobbyService.Week(call.State))
			{
				JsonObject turned = Json.NewObject();
				turned["CHANGE_WEEKIDX"] = true;
				return turned;
			}

			JsonObject day = RecordsGroupMatch.Day(call, me);
			day["MATCH_COUNT"] = Json.Int(day, "MATCH_COUNT") + 1;
			day["TARGET_MEMBER_IDX_LIST"] = RecordsGroupMatch.Draw(call, me, Json.Long(match, "ENEMY_MEMBER_IDX"));
			long trophies = won ? Json.Long(match, "ACQUIRABLE_SCORE") : -Math.Min(me.LeagueScore, Json.Long(matchSettings, "loseScore", 10));
			me.LeagueScore += trophies;
			long exp = Json.Long(matchSettings, won ? "winExp" : "loseExp", won ? 10 : 3) * Math.Max(1, Json.Int(match, "ENEMY_LEVEL", 1));
			JsonObject levelUp = me.AddExp(exp, call.State);
			LobbyService.MarkLeagueWeek(call.State, me);

			JsonObject result = Json.NewObject();
			result["ACQUIRE_EXP"] = exp;
			result["ACQUIRE_GOLD"] = 0;
			result["LEVELUP_RESULT"] = levelUp;
			result["LEVELUP_REWARD"] = new JsonArray();
			result["WINNING_BONUS_REWARD"] = null;

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["CHANGE_WEEKIDX"] = false;
			answer["MATCH_RESULT"] = result;
			answer["ADD_TROPHY_COUNT"] = trophies;
			answer["RANKING_DATA"] = League.Ranking(call.State, League.Division(me));
			answer["GROUPMATCHINFO"] = Json.CopyObject(day);
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			return answer;
		}

		private static JsonObject Recharge(Call call)
		{
			Member me = call.Boxer;
			JsonObject settings = RecordsGroupMatch.Settings(call);
			JsonObject day = RecordsGroupMatch.Day(call, me);
			if (Json.Int(day, "MATCH_COUNT") < Json.Int(settings, "matchCount", 5))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "group matches are left today");
			}
			if (Json.Int(day, "RECHARGE_COUNT") >= Json.Int(settings, "rechargeCount", 1))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no recharge left today");
			}
			JsonObject answer = CharacterService.UserAnswer(me);
			if (Json.Has(call.Body, "AD_ID"))
			{
				// The ad just watched: one view of the member's ad unit (AD_INFO_LIST) is used.
				me.UseAdView(Json.Long(call.Body, "AD_ID"));
				answer["AD_INFO_LIST"] = Json.Copy(Json.List(me.Data, "AD_INFO_LIST"));
			}
			else
			{
				me.Pay(Json.String(settings, "rechargePriceType", Member.PriceCash), Json.Long(settings, "rechargePrice", 5));
				answer["USER_DATA"] = CharacterService.UserAnswer(me)["USER_DATA"].DeepClone();
			}
			day["MATCH_COUNT"] = 0;
			day["RECHARGE_COUNT"] = Json.Int(day, "RECHARGE_COUNT") + 1;

			answer["GROUPMATCHINFO"] = Json.CopyObject(day);
			return answer;
		}
	}
}
