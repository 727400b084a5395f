// Stands in for the game's server: the friend match, a spar with another player, once per friend in the seed's
// socialMatch.termMinutes (the last spar with each is kept in the record's SOCIAL_MATCH_DATES); it brings friend
// points (USER_DATA FRIEND_POINT: the seed's winPoints or losePoints), no score.
//   SocialMatch/requestPickPlayer NPC_MEMBER_IDX -> PICKED_NPC_DATA: another player (a member with a character or an
//     opponent of the seed); it becomes the picked spar.
//   SocialMatch/requestMatchStart NPC_MEMBER_IDX -> LAST_SOCIAL_MATCH_DATE (ticks), USER_DATA: the member picked, its
//     cool-down over; the seed's AP (the client's Match_SocialAp).
//   SocialMatch/requestMatchGameResult MATCH_ANALYTICS{EnemyMemberIdx, Winner} -> MATCH_RESULT, CHANGE_WEEKIDX (false),
//     USER_DATA, PLAY_LOG_LIST.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RecordsSocialMatch
	{
		public static void Register(Routes routes)
		{
			routes.Post("SocialMatch/requestPickPlayer", RecordsSocialMatch.Pick, changes: true);
			routes.Post("SocialMatch/requestMatchStart", RecordsSocialMatch.Start, changes: true);
			routes.Post("SocialMatch/requestMatchGameResult", RecordsSocialMatch.Result, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "socialMatch");
		}

		private static JsonObject Pick(Call call)
		{
			Member me = call.Boxer;
			long target = Json.Long(call.Body, "NPC_MEMBER_IDX");
			JsonObject enemy = RecordsService.Opponent(call, target);
			if (enemy == null || target == me.Idx)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no player " + target + " to spar with");
			}
			JsonObject picked = Json.NewObject();
			picked["STATE"] = "spar picked";
			picked["ENEMY_MEMBER_IDX"] = target;
			picked["ENEMY_LEVEL"] = Json.Int(enemy, "UserLevel", 1);
			me.Record["MATCH"] = picked;

			JsonObject answer = Json.NewObject();
			answer["PICKED_NPC_DATA"] = enemy;
			return answer;
		}

		private static JsonObject Start(Call call)
		{
			Member me = call.Boxer;
			JsonObject picked = Json.Object(me.Record, "MATCH");
			long target = Json.Long(call.Body, "NPC_MEMBER_IDX");
			if (picked == null || Json.String(picked, "STATE") != "spar picked" || Json.Long(picked, "ENEMY_MEMBER_IDX") != target)
			{
				throw new ServerError(ErrorCode.NoFightStarted, "the member " + target + " was not picked");
			}
			JsonObject dates = Json.Section(me.Record, "SOCIAL_MATCH_DATES");
			DateTime last = new DateTime(Json.Long(dates, target.ToString()), DateTimeKind.Utc);
			double term = Json.Double(RecordsSocialMatch.Settings(call), "termMinutes", 30);
			if (last.AddMinutes(term) > DateTime.UtcNow)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "sparred with " + target + " less than " + term + " minutes ago");
			}
			RecordsService.PayAp(call, me);
			long now = DateTime.UtcNow.Ticks;
			dates[target.ToString()] = now;
			picked["STATE"] = "spar fighting";

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["LAST_SOCIAL_MATCH_DATE"] = now;
			return answer;
		}

		private static JsonObject Result(Call call)
		{
			Member me = call.Boxer;
			JsonObject picked = Json.Object(me.Record, "MATCH");
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (picked == null || Json.String(picked, "STATE") != "spar fighting")
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no friend match started");
			}
			if (analytics != null && Json.Has(analytics, "EnemyMemberIdx") && Json.Long(analytics, "EnemyMemberIdx") != Json.Long(picked, "ENEMY_MEMBER_IDX"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the result is not of the friend match started");
			}
			bool won = MatchService.PlayerWon(call, analytics);
			me.Record.Remove("MATCH");
			JsonObject settings = RecordsSocialMatch.Settings(call);
			me.User["FRIEND_POINT"] = Json.Long(me.User, "FRIEND_POINT") + Json.Long(settings, won ? "winPoints" : "losePoints", won ? 10 : 5);

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["CHANGE_WEEKIDX"] = false;
			answer["MATCH_RESULT"] = MatchService.MatchResult(0, 0, null);
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			return answer;
		}
	}
}
