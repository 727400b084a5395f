// Stands in for the game's server: the member's achievements and missions. The seed's achievements [{id, log (the
// PlayLogType it counts, "LEVEL": the member's level, "ARCADE": 1 once the story NPC npc is beaten, "GRADE": 1 once it is
// beaten with the grade grade or better (the play log's best grade index, PlayLogs.ArcadeWinHighLevelNpc), "PHOTO": the
// photo matches played to their end, or "COLLECT": how many of its items (gear ids) the member holds), value (the
// count that completes it), kind ("daily":
// counted from the game day's start, "repeat": counted since its last reward, else an achievement done once),
// rewards}] and dailyMissions (the ids of the day's missions) decide them; the member's ACHIEVEMENTS
// [{ACHIEVEMENT_ID, IS_REWARDED}] keeps the achievements rewarded, its record DAILY_MISSION {DAY, COUNTS
// {PlayLogType: count}, REWARDED [ids]} today's counts and rewards (a new day starts them again) and
// REPEAT_MISSION {id: count at its last reward} the repeat missions'.
//   Achievement/RequestAchievementComplete ACHIEVEMENT_ID -> REWARD_LIST, USER_DATA, WEALTH_DATA: refused when not
//     reached or rewarded before.
//   Achievement/RequestRepeatAchievementList -> ACHIEVEMENT_LIST [{ACHIEVEMENT_ID, CURRENT_COUNT, REWARDED_COUNT}]
//   Achievement/RequestCompleteRepeatAchievement ACHIEVEMENT_ID -> ACHIEVEMENT_DATA, REWARD_LIST, USER_DATA
//   DailyMission/RequestGetDailyMission -> MISSION_DATA {MISSION_LIST [{ACHIEVEMENT_ID, CURRENT_COUNT,
//     REWARDED_COUNT}]} (today's missions)
//   DailyMission/RequestCompletedDailyMission MISSION_ID -> MISSION_DATA, REWARD_LIST, USER_DATA: once a day.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class MissionService
	{
		public static void Register(Routes routes)
		{
			routes.Post("Achievement/RequestAchievementComplete", MissionService.Complete, changes: true);
			routes.Post("Achievement/RequestRepeatAchievementList", MissionService.RepeatList);
			routes.Post("Achievement/RequestCompleteRepeatAchievement", MissionService.CompleteRepeat, changes: true);
			routes.Post("DailyMission/RequestGetDailyMission", MissionService.Daily);
			routes.Post("DailyMission/RequestCompletedDailyMission", MissionService.CompleteDaily, changes: true);
		}

		private static JsonObject Achievement(Call call, long id, string kind)
		{
			JsonObject achievement = Json.Find(Json.List(call.State.Doc, "achievements"), "id", id);
			if (achievement == null || Json.String(achievement, "kind", string.Empty) != kind)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no " + (kind.Length > 0 ? kind + " mission " : "achievement ") + id);
			}
			return achievement;
		}

		/// <summary>
		/// Today's counts and rewards (started again on a new game day).
		/// </summary>
		private static JsonObject Today(Member member)
		{
			JsonObject today = Json.Section(member.Record, "DAILY_MISSION");
			string day = new DateTime(GameState.Now).ToString("yyyyMMdd");
			if (Json.String(today, "DAY") != day)
			{
				today["DAY"] = day;
				today["COUNTS"] = Json.NewObject();
				today["REWARDED"] = new JsonArray();
			}
			return today;
		}

		/// <summary>
		/// A play-log count added: today's count of that log too.
		/// </summary>
		public static void CountToday(Member member, int type, long value)
		{
			JsonObject counts = Json.Section(MissionService.Today(member), "COUNTS");
			counts[type.ToString()] = Json.Long(counts, type.ToString()) + value;
		}

		private static long LogTotal(Member member, int type)
		{
			long total = 0;
			foreach (JsonObject log in Json.Objects(PlayLogs.List(member)))
			{
				if (Json.Int(log, "LOG_TYPE") == type)
				{
					total += Json.Long(log, "LOG_VALUE");
				}
			}
			return total;
		}

		/// <summary>
		/// How far the member is: its level, a story NPC beaten, today's count of the log (daily), the count since the last reward
		/// (repeat) or the log's total.
		/// </summary>
		private static long Count(Member member, JsonObject achievement)
		{
			string log = Json.String(achievement, "log", string.Empty);
			if (log == "LEVEL")
			{
				return member.Level;
			}
			if (log == "ARCADE")
			{
				return Json.Find(Json.List(member.Data, "ARCADE_PROGRESS"), "NPC_ID", Json.Long(achievement, "npc")) != null ? 1 : 0;
			}
			if (log == "GRADE")
			{
				foreach (JsonObject best in Json.Objects(PlayLogs.List(member)))
				{
					if (Json.Int(best, "LOG_TYPE") == PlayLogs.ArcadeWinHighLevelNpc && Json.Long(best, "SUB_TYPE") == Json.Long(achievement, "npc"))
					{
						return Json.Long(best, "LOG_VALUE") >= Json.Long(achievement, "grade") ? 1 : 0;
					}
				}
				return 0;
			}
			if (log == "PHOTO")
			{
				return Json.Long(member.Data, "PHOTO_MATCH_COUNT");
			}
			if (log == "COLLECT")
			{
				long held = 0;
				foreach (JsonNode id in Json.List(achievement, "items"))
				{
					held += Json.Find(Json.List(member.Data, "GEAR_LIST"), "id", (long)id) != null ? 1 : 0;
				}
				return held;
			}
			int type = int.Parse(log);
			switch (Json.String(achievement, "kind", string.Empty))
			{
			case "daily":
				return Json.Long(Json.Section(MissionService.Today(member), "COUNTS"), log);
			case "repeat":
				return MissionService.LogTotal(member, type) - Json.Long(Json.Section(member.Record, "REPEAT_MISSION"), Json.Long(achievement, "id").ToString());
			default:
				return MissionService.LogTotal(member, type);
			}
		}

		private static JsonObject Reward(Call call, Member member, JsonObject achievement)
		{
			if (MissionService.Count(member, achievement) < Json.Long(achievement, "value"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "mission " + Json.Long(achievement, "id") + " is not reached");
			}
			JsonArray given = Rewards.Give(call.State, member, Json.Array(achievement, "rewards"));
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			answer["REWARD_LIST"] = given;
			return answer;
		}

		private static JsonObject Status(Member member, JsonObject achievement, long rewarded)
		{
			JsonObject status = Json.NewObject();
			status["ACHIEVEMENT_ID"] = Json.Long(achievement, "id");
			status["CURRENT_COUNT"] = MissionService.Count(member, achievement);
			status["REWARDED_COUNT"] = rewarded;
			return status;
		}

		private static JsonObject Complete(Call call)
		{
			Member member = call.Boxer;
			long id = Json.Long(call.Body, "ACHIEVEMENT_ID");
			JsonObject achievement = MissionService.Achievement(call, id, string.Empty);
			JsonArray done = Json.List(member.Data, "ACHIEVEMENTS");
			JsonObject status = Json.Find(done, "ACHIEVEMENT_ID", id);
			if (status != null && Json.Bool(status, "IS_REWARDED"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "achievement " + id + " was rewarded before");
			}
			JsonObject answer = MissionService.Reward(call, member, achievement);
			if (status == null)
			{
				status = Json.NewObject();
				status["ACHIEVEMENT_ID"] = id;
				done.Add(status);
			}
			status["IS_REWARDED"] = true;
			return answer;
		}

		private static JsonObject RepeatList(Call call)
		{
			JsonArray list = new JsonArray();
			foreach (JsonObject achievement in Json.Objects(Json.List(call.State.Doc, "achievements")))
			{
				if (Json.String(achievement, "kind", string.Empty) == "repeat")
				{
					list.Add(MissionService.Status(call.Boxer, achievement, 0));
				}
			}
			JsonObject answer = Json.NewObject();
			answer["ACHIEVEMENT_LIST"] = list;
			return answer;
		}

		private static JsonObject CompleteRepeat(Call call)
		{
			Member member = call.Boxer;
			JsonObject achievement = MissionService.Achievement(call, Json.Long(call.Body, "ACHIEVEMENT_ID"), "repeat");
			JsonObject answer = MissionService.Reward(call, member, achievement);
			// The next round counts from here.
			Json.Section(member.Record, "REPEAT_MISSION")[Json.Long(achievement, "id").ToString()] = MissionService.LogTotal(member, int.Parse(Json.String(achievement, "log")));
			answer["ACHIEVEMENT_DATA"] = MissionService.Status(member, achievement, 0);
			return answer;
		}

		private static JsonObject DailyData(Call call, Member member)
		{
			JsonArray rewarded = Json.List(MissionService.Today(member), "REWARDED");
			JsonArray list = new JsonArray();
			foreach (JsonNode id in Json.List(call.State.Doc, "dailyMissions"))
			{
				bool done = false;
				foreach (JsonNode r in rewarded)
				{
					done |= Json.Long(r) == Json.Long(id);
				}
				list.Add(MissionService.Status(member, MissionService.Achievement(call, Json.Long(id), "daily"), done ? 1 : 0));
			}
			JsonObject data = Json.NewObject();
			data["MISSION_LIST"] = list;
			return data;
		}

		private static JsonObject Daily(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["MISSION_DATA"] = MissionService.DailyData(call, call.Member);
			return answer;
		}

		private static JsonObject CompleteDaily(Call call)
		{
			Member member = call.Boxer;
			long id = Json.Long(call.Body, "MISSION_ID");
			JsonObject achievement = MissionService.Achievement(call, id, "daily");
			JsonArray rewarded = Json.List(MissionService.Today(member), "REWARDED");
			foreach (JsonNode r in rewarded)
			{
				if (Json.Long(r) == id)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "mission " + id + " was rewarded today");
				}
			}
			JsonObject answer = MissionService.Reward(call, member, achievement);
			rewarded.Add(id);
			answer["MISSION_DATA"] = MissionService.DailyData(call, member);
			return answer;
		}
	}
}
