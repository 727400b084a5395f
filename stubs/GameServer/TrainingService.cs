// Stands in for the game's server: the coaches' trainings. The member keeps COACH_STATUS_LIST [{TRAINING_TYPE,
// CURRENT_LEVEL, CURRENT_TRAINING_ID, TASK_STATE (0 none, 1 running, 2 done), USE_END_TIME (ticks), STAT_ID}]: the
// skill coach's is training type 0, a stat coach's its COACH_ID. The seed's "training": a stat training's seconds
// (statSeconds), the skill coach's trainings [{id, useTime, skillPoint}] and levels [{level, maxTrainingId}] (as the
// client's SkillTrainingTable and SkillTrainingCoachTable have them).
//   Coach/RequestStartTraining TRAINING_TYPE, STAT_ID (a stat coach's) -> COACH_STATUS_LIST: the skill coach's next
//     training (up to its level's last; at the top level, past it, the last again) or the stat (one the coach trains)
//     started; refused while one runs.
//   Coach/RequestCompleteTraining TRAINING_TYPE, AD_ID? -> COACH_STATUS_LIST, USER_DATA, WEALTH_DATA, CURRENT_STAT,
//     AD_INFO_LIST: the running training taken once its time is up, or at once for a view of the ad unit: the stat
//     one level up, or the skill coach's training's skill points paid.
//   Coach/RequestSkillCoachLevelUp -> COACH_STATUS_LIST, CURRENT_LEVEL: the skill coach, past its level's last
//     training, one level up.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TrainingService
	{
		private const int SkillCoach = 0;
		private const int Running = 1;

		public static void Register(Routes routes)
		{
			routes.Post("Coach/RequestStartTraining", TrainingService.Start, changes: true);
			routes.Post("Coach/RequestCompleteTraining", TrainingService.Complete, changes: true);
			routes.Post("Coach/RequestSkillCoachLevelUp", TrainingService.LevelUp, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "training");
		}

		// The training type's status; a stat coach's is made on its first training.
		private static JsonObject Status(Call call, long type)
		{
			JsonArray list = Json.List(call.Member.Data, "COACH_STATUS_LIST");
			JsonObject status = Json.Find(list, "TRAINING_TYPE", type);
			if (status == null && type != SkillCoach && Json.Find(Json.Array(call.Member.Data, "COACH_LIST"), "COACH_ID", type) != null)
			{
				status = Json.NewObject();
				status["TRAINING_TYPE"] = type;
				status["CURRENT_LEVEL"] = 1;
				status["CURRENT_TRAINING_ID"] = 0;
				status["TASK_STATE"] = 0;
				status["USE_END_TIME"] = 0;
				list.Add(status);
			}
			if (status == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no coach of training type " + type);
			}
			return status;
		}

		private static JsonObject StatusAnswer(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["COACH_STATUS_LIST"] = Json.Copy(Json.List(call.Member.Data, "COACH_STATUS_LIST"));
			return answer;
		}

		private static JsonObject Start(Call call)
		{
			long type = Json.Long(call.Body, "TRAINING_TYPE");
			JsonObject status = TrainingService.Status(call, type);
			if (Json.Int(status, "TASK_STATE") == Running)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "training type " + type + " is training");
			}
			double seconds;
			if (type == SkillCoach)
			{
				int next = Json.Int(status, "CURRENT_TRAINING_ID") + 1;
				JsonObject level = Json.Find(Json.Array(TrainingService.Settings(call), "levels"), "level", Json.Long(status, "CURRENT_LEVEL"));
				if (level != null && next > Json.Int(level, "maxTrainingId") && Json.Find(Json.Array(TrainingService.Settings(call), "levels"), "level", Json.Long(status, "CURRENT_LEVEL") + 1) == null)
				{
					next = Json.Int(level, "maxTrainingId");
				}
				JsonObject training = Json.Find(Json.Array(TrainingService.Settings(call), "trainings"), "id", next);
				if (level == null || training == null || next > Json.Int(level, "maxTrainingId"))
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "the skill coach has no training " + next + " at its level");
				}
				status["CURRENT_TRAINING_ID"] = next;
				seconds = Json.Double(training, "useTime");
			}
			else
			{
				string stat = Json.String(call.Body, "STAT_ID");
				JsonObject coach = Json.Find(Json.Array(call.Member.Data, "COACH_LIST"), "COACH_ID", type);
				bool trains = false;
				foreach (JsonObject trainable in Json.Objects(Json.Array(coach, "TRAINABLE_STATS")))
				{
					trains |= Json.String(trainable, "Stats_ID") == stat;
				}
				if (!trains)
				{
					throw new ServerError(ErrorCode.ParameterMismatch, "coach " + type + " doesn't train " + stat);
				}
				status["STAT_ID"] = stat;
				seconds = Json.Double(TrainingService.Settings(call), "statSeconds");
			}
			status["TASK_STATE"] = Running;
			status["USE_END_TIME"] = GameState.Now + TimeSpan.FromSeconds(seconds).Ticks;
			return TrainingService.StatusAnswer(call);
		}

		private static JsonObject Complete(Call call)
		{
			Member member = call.Member;
			long type = Json.Long(call.Body, "TRAINING_TYPE");
			JsonObject status = TrainingService.Status(call, type);
			if (Json.Int(status, "TASK_STATE") != Running)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "training type " + type + " isn't training");
			}
			bool byAd = Json.Has(call.Body, "AD_ID");
			if (!byAd && Json.Long(status, "USE_END_TIME") > GameState.Now)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "training type " + type + "'s training isn't done");
			}
			if (byAd)
			{
				member.UseAdView(Json.Long(call.Body, "AD_ID"));
			}
			if (type == SkillCoach)
			{
				JsonObject training = Json.Find(Json.Array(TrainingService.Settings(call), "trainings"), "id", Json.Long(status, "CURRENT_TRAINING_ID"));
				JsonObject wealth = Json.Section(member.Data, "WEALTH_DATA");
				wealth["SKILL_POINT"] = Json.Long(wealth, "SKILL_POINT") + Json.Long(training, "skillPoint");
			}
			else
			{
				foreach (JsonObject stat in Json.Objects(Json.List(Json.Section(member.Data, "PLAYER_STAT"), "STAT_LIST")))
				{
					if (Json.String(stat, "STAT_ID") == Json.String(status, "STAT_ID"))
					{
						stat["STAT_LEVEL"] = Json.Int(stat, "STAT_LEVEL") + 1;
					}
				}
			}
			status["TASK_STATE"] = 0;
			status["USE_END_TIME"] = GameState.Now;

			JsonObject answer = CharacterService.UserAnswer(member);
			answer["COACH_STATUS_LIST"] = Json.Copy(Json.List(member.Data, "COACH_STATUS_LIST"));
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Section(member.Data, "WEALTH_DATA"));
			answer["CURRENT_STAT"] = Json.CopyObject(Json.Section(member.Data, "PLAYER_STAT"));
			answer["AD_INFO_LIST"] = Json.Copy(Json.List(member.Data, "AD_INFO_LIST"));
			return answer;
		}

		private static JsonObject LevelUp(Call call)
		{
			JsonObject status = TrainingService.Status(call, SkillCoach);
			JsonObject level = Json.Find(Json.Array(TrainingService.Settings(call), "levels"), "level", Json.Long(status, "CURRENT_LEVEL"));
			JsonObject next = Json.Find(Json.Array(TrainingService.Settings(call), "levels"), "level", Json.Long(status, "CURRENT_LEVEL") + 1);
			if (level == null || next == null || Json.Int(status, "TASK_STATE") == Running || Json.Int(status, "CURRENT_TRAINING_ID") < Json.Int(level, "maxTrainingId"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the skill coach can't level up yet");
			}
			status["CURRENT_LEVEL"] = Json.Int(next, "level");
			JsonObject answer = TrainingService.StatusAnswer(call);
			answer["CURRENT_LEVEL"] = Json.Int(next, "level");
			return answer;
		}
	}
}
