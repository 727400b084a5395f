// Stands in for the game's server: the ranker match, a challenge of a ranker of the member's own division within the
// seed's rankerMatch.rangeUp ranks above and rangeDown below, paid with a ranker match point (USER_DATA
// RANKER_MATCH_POINT, the seed's rankerMatch.pointsPerDay each day, in the game data too; RANKER_MATCH_USE_COUNT
// counts the day's; none left: RankerMatchNoChance).
//   RankerMatch/requestPickPlayer NPC_MEMBER_IDX -> PICKED_NPC_DATA, USER_DATA: the ranker, if within reach; it
//     becomes the picked challenge.
//   RankerMatch/requestRankerMatchGameStart NPC_MEMBER_IDX -> USER_DATA: the ranker picked; a point and the seed's AP.
//   RankerMatch/requestRankerMatchGameResult MATCH_ANALYTICS{EnemyMemberIdx, Winner} -> MATCH_RESULT, CHANGE_WEEKIDX,
//     CHANGED_DIVISION_SCORE, CURRENT_DIVISION_RANKING, DIVISION_LEAGUE_SCORE, USER_DATA: a win adds the score a
//     league win over that ranker brings (taken from a ranker that is a member), a loss takes the seed's loseScore.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RecordsRankerMatch
	{
		public static void Register(Routes routes)
		{
			routes.Post("RankerMatch/requestPickPlayer", RecordsRankerMatch.Pick, changes: true);
			routes.Post("RankerMatch/requestRankerMatchGameStart", RecordsRankerMatch.Start, changes: true);
			routes.Post("RankerMatch/requestRankerMatchGameResult", RecordsRankerMatch.Result, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "rankerMatch");
		}

		/// <summary>
		/// The member's ranker match points of today (a new day gives the seed's pointsPerDay); the game data's
		/// USER_DATA carries them too.
		/// </summary>
		public static int Points(Call call, Member me)
		{
			long today = DateTime.UtcNow.Date.Ticks;
			if (Json.Long(me.Record, "RANKER_MATCH_DAY") != today)
			{
				me.Record["RANKER_MATCH_DAY"] = today;
				me.User["RANKER_MATCH_POINT"] = Json.Int(RecordsRankerMatch.Settings(call), "pointsPerDay", 3);
				me.User["RANKER_MATCH_USE_COUNT"] = 0;
			}
			return Json.Int(me.User, "RANKER_MATCH_POINT");
		}

		private static JsonObject Pick(Call call)
		{
			Member me = call.Boxer;
			long target = Json.Long(call.Body, "NPC_MEMBER_IDX");
			JsonArray ranking = League.Ranking(call.State, League.Division(me));
			JsonObject mine = League.Find(ranking, me.Idx);
			JsonObject theirs = League.Find(ranking, target);
			if (mine == null || theirs == null || target == me.Idx)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, target + " is not a ranker of the member's division");
			}
			int gap = Json.Int(theirs, "RANK") - Json.Int(mine, "RANK");
			JsonObject settings = RecordsRankerMatch.Settings(call);
			if (gap < -Json.Int(settings, "rangeUp", 5) || gap > Json.Int(settings, "rangeDown", 5))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the ranker " + target + " is out of reach");
			}
			if (RecordsRankerMatch.Points(call, me) <= 0)
			{
				throw new ServerError(ErrorCode.RankerMatchNoChance, "no ranker match point left today");
			}
			JsonObject enemy = RecordsService.Opponent(call, target);
			if (enemy == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no boxer of the ranker " + target);
			}
			long scoreGap = Json.Long(theirs, "SCORE") - me.LeagueScore;
			JsonObject match = Json.Section(call.State.Doc, "match");
			long acquirable = Math.Clamp(Json.Long(match, "winScore", 20) + scoreGap / 10, Json.Long(match, "minWinScore", 5), Json.Long(match, "maxWinScore", 40));
			enemy["AcquirableLeaderScore"] = acquirable;

			JsonObject picked = Json.NewObject();
			picked["STATE"] = "ranker picked";
			picked["ENEMY_MEMBER_IDX"] = target;
			picked["ENEMY_LEVEL"] = Json.Int(enemy, "UserLevel", 1);
			picked["ACQUIRABLE_SCORE"] = acquirable;
			me.Record["MATCH"] = picked;

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["PICKED_NPC_DATA"] = enemy;
			return answer;
		}

		private static JsonObject Start(Call call)
		{
			Member me = call.Boxer;
			JsonObject picked = Json.Object(me.Record, "MATCH");
			long target = Json.Long(call.Body, "NPC_MEMBER_IDX");
			if (picked == null || Json.String(picked, "STATE") != "ranker picked" || Json.Long(picked, "ENEMY_MEMBER_IDX") != target)
			{
				throw new ServerError(ErrorCode.NoFightStarted, "the ranker " + target + " was not picked");
			}
			int points = RecordsRankerMatch.Points(call, me);
			if (points <= 0)
			{
				throw new ServerError(ErrorCode.RankerMatchNoChance, "no ranker match point left today");
			}
			RecordsService.PayAp(call, me);
			me.User["RANKER_MATCH_POINT"] = points - 1;
			me.User["RANKER_MATCH_USE_COUNT"] = Json.Int(me.User, "RANKER_MATCH_USE_COUNT") + 1;
			picked["STATE"] = "ranker fighting";
			picked["WEEK"] = LobbyService.Week(call.State);
			return CharacterService.UserAnswer(me);
		}

		private static JsonObject Result(Call call)
		{
			Member me = call.Boxer;
			JsonObject matchSettings = Json.Section(call.State.Doc, "match");
			JsonObject picked = Json.Object(me.Record, "MATCH");
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (picked == null || Json.String(picked, "STATE") != "ranker fighting")
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no ranker match started");
			}
			if (analytics != null && Json.Has(analytics, "EnemyMemberIdx") && Json.Long(analytics, "EnemyMemberIdx") != Json.Long(picked, "ENEMY_MEMBER_IDX"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the result is not of the ranker match started");
			}
			bool won = MatchService.PlayerWon(call, analytics);
			me.Record.Remove("MATCH");
			if (Json.Int(picked, "WEEK") != LobbyService.Week(call.State))
			{
				JsonObject turned = CharacterService.UserAnswer(me);
				turned["CHANGE_WEEKIDX"] = true;
				turned["CHANGED_DIVISION_SCORE"] = 0;
				turned["MATCH_RESULT"] = MatchService.MatchResult(0, 0, null);
				turned["CURRENT_DIVISION_RANKING"] = League.Ranking(call.State, League.Division(me));
				turned["DIVISION_LEAGUE_SCORE"] = GameDataService.LeagueData(me);
				return turned;
			}
			long score = won ? Json.Long(picked, "ACQUIRABLE_SCORE") : -Math.Min(me.LeagueScore, Json.Long(matchSettings, "loseScore", 10));
			me.LeagueScore += score;
			Member ranker = call.State.FindMember(Json.Long(picked, "ENEMY_MEMBER_IDX"));
			if (ranker != null)
			{
				ranker.LeagueScore -= score;
			}
			long exp = Json.Long(matchSettings, won ? "winExp" : "loseExp", won ? 10 : 3) * Math.Max(1, Json.Int(picked, "ENEMY_LEVEL", 1));
			JsonObject levelUp = me.AddExp(exp, call.State);
			LobbyService.MarkLeagueWeek(call.State, me);

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["CHANGE_WEEKIDX"] = false;
			answer["CHANGED_DIVISION_SCORE"] = score;
			answer["MATCH_RESULT"] = MatchService.MatchResult(exp, 0, levelUp);
			answer["CURRENT_DIVISION_RANKING"] = League.Ranking(call.State, League.Division(me));
			answer["DIVISION_LEAGUE_SCORE"] = GameDataService.LeagueData(me);
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			return answer;
		}
	}
}
