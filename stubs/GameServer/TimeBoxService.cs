// Stands in for the game's server: the member's reward boxes (TIMEBOX_INFO: slot_list [{slot_id, box_id (0:
// empty), box_state (2: ready), box_time (ticks: when it is ready), ad_box}], winningbox_point, vehicle_use_cnt),
// as LobbyService answers them. The seed's timeBox: winningPoints (points that open the winning box), tiers
// [{trophy, boxId}] (the winning box of the member's league score), boxes [{id, rewards}], timeCutMinutes,
// timeCutsPerDay.
//   TimeBox/RequestWinningBoxOpen -> TIMEBOX_INFO (the points back to 0), BOX_ID, REWARD_LIST, USER_DATA,
//     WEALTH_DATA: refused below winningPoints; the box of the member's tier opened and its rewards given.
//   TimeBox/RequestTimeCut SLOT_ID -> TIMEBOX_INFO, USER_DATA: the slot's opening box ready timeCutMinutes
//     sooner (ready, box_state 2, once its time is reached); refused for an empty or ready slot, or past the
//     day's timeCutsPerDay.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TimeBoxService
	{
		private const int Ready = 2;

		public static void Register(Routes routes)
		{
			routes.Post("TimeBox/RequestWinningBoxOpen", TimeBoxService.WinningBoxOpen, changes: true);
			routes.Post("TimeBox/RequestTimeCut", TimeBoxService.TimeCut, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "timeBox");
		}

		private static JsonObject Boxes(Member member)
		{
			JsonObject boxes = Json.Section(member.Data, "TIMEBOX_INFO");
			Json.List(boxes, "slot_list");
			return boxes;
		}

		/// <summary>
		/// The winning box of the member's tier: the tier with the most trophies the member's score reaches.
		/// </summary>
		private static long WinningBoxId(Call call, Member member)
		{
			long boxId = 0;
			long best = long.MinValue;
			foreach (JsonObject tier in Json.Objects(Json.List(TimeBoxService.Settings(call), "tiers")))
			{
				long trophy = Json.Long(tier, "trophy");
				if (trophy <= member.LeagueScore && trophy > best)
				{
					best = trophy;
					boxId = Json.Long(tier, "boxId");
				}
			}
			return boxId;
		}

		private static JsonObject Answer(Member member)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			answer["TIMEBOX_INFO"] = Json.Copy(TimeBoxService.Boxes(member));
			return answer;
		}

		private static JsonObject WinningBoxOpen(Call call)
		{
			Member member = call.Boxer;
			JsonObject boxes = TimeBoxService.Boxes(member);
			long points = Json.Long(boxes, "winningbox_point");
			long needed = Json.Long(TimeBoxService.Settings(call), "winningPoints", 10);
			if (points < needed)
			{
				throw new ServerError(IncomeService.NotYet, "winning points " + points + " of " + needed);
			}
			long boxId = TimeBoxService.WinningBoxId(call, member);
			JsonArray given = TimeBoxService.Open(call, member, boxId);
			boxes["winningbox_point"] = 0;
			JsonObject answer = TimeBoxService.Answer(member);
			answer["BOX_ID"] = boxId;
			answer["REWARD_LIST"] = given;
			return answer;
		}

		/// <summary>
		/// The seed's box of that id opened for the member: its rewards given, and answered.
		/// </summary>
		public static JsonArray Open(Call call, Member member, long boxId)
		{
			JsonObject box = Json.Find(Json.List(TimeBoxService.Settings(call), "boxes"), "id", boxId);
			if (box == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no box " + boxId);
			}
			return Rewards.Give(call.State, member, Json.Array(box, "rewards"));
		}

		private static JsonObject TimeCut(Call call)
		{
			Member member = call.Boxer;
			JsonObject boxes = TimeBoxService.Boxes(member);
			JsonObject slot = Json.Find(Json.List(boxes, "slot_list"), "slot_id", Json.Long(call.Body, "SLOT_ID"));
			if (slot == null || Json.Long(slot, "box_id") == 0 || Json.Int(slot, "box_state") == TimeBoxService.Ready)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no opening box in slot " + Json.Long(call.Body, "SLOT_ID"));
			}
			JsonObject settings = TimeBoxService.Settings(call);
			long used = Json.Long(boxes, "vehicle_use_cnt");
			if (used >= Json.Long(settings, "timeCutsPerDay", 3))
			{
				throw new ServerError(IncomeService.NotYet, "no time cut left today");
			}
			long readyAt = Json.Long(slot, "box_time") - TimeSpan.FromMinutes(Json.Double(settings, "timeCutMinutes", 30)).Ticks;
			slot["box_time"] = readyAt;
			if (readyAt <= GameState.Now)
			{
				slot["box_state"] = TimeBoxService.Ready;
			}
			boxes["vehicle_use_cnt"] = used + 1;
			return TimeBoxService.Answer(member);
		}
	}
}
