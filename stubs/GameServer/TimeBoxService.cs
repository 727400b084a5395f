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
//   TimeBox/RequestBoxOpen SLOT_ID -> TIMEBOX_INFO, BOX_ID, REWARD_LIST, USER_DATA, WEALTH_DATA: the slot's box,
//     ready by its time, opened (its rewards from the seed's boxes given) and the slot emptied.
//   TimeBox/RequestBoxOpenNow SLOT_ID -> the same for any box, for cash: openNowPricePerMinute a started minute of
//     the time left (the client's TIMEBOX_OPEN_NOW_PRICE; nothing for a ready box).
//   TimeBox/RequestAdBoxOpen SLOT_ID, AD_ID -> the same, plus AD_INFO_LIST, for an ad box (ad_box: while the
//     member's time-box ad unit (seed adUnitId) has views left, every opening box is one) and one view of that unit.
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
			routes.Post("TimeBox/RequestBoxOpen", TimeBoxService.BoxOpen, changes: true);
			routes.Post("TimeBox/RequestBoxOpenNow", TimeBoxService.BoxOpenNow, changes: true);
			routes.Post("TimeBox/RequestAdBoxOpen", TimeBoxService.AdBoxOpen, changes: true);
		}

		private static JsonObject Settings(Call call)
		{
			return Json.Section(call.State.Doc, "timeBox");
		}

		/// <summary>
		/// The member's boxes, each opening box marked an ad box while the member's time-box ad unit has views left.
		/// </summary>
		public static JsonObject Boxes(GameState state, Member member)
		{
			JsonObject boxes = Json.Section(member.Data, "TIMEBOX_INFO");
			JsonObject unit = Json.Find(Json.List(member.Data, "AD_INFO_LIST"), "AD_ID", Json.Long(Json.Section(state.Doc, "timeBox"), "adUnitId"));
			bool viewsLeft = unit != null && Json.Int(unit, "REMAIN_COUNT") > 0;
			foreach (JsonObject slot in Json.Objects(Json.List(boxes, "slot_list")))
			{
				slot["ad_box"] = viewsLeft && Json.Long(slot, "box_id") != 0 && Json.Int(slot, "box_state") != TimeBoxService.Ready && Json.Long(slot, "box_time") > GameState.Now;
			}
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

		private static JsonObject Answer(Call call, Member member)
		{
			JsonObject answer = CharacterService.UserAnswer(member);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(member.Data, "WEALTH_DATA"));
			answer["TIMEBOX_INFO"] = Json.Copy(TimeBoxService.Boxes(call.State, member));
			return answer;
		}

		private static JsonObject WinningBoxOpen(Call call)
		{
			Member member = call.Boxer;
			JsonObject boxes = TimeBoxService.Boxes(call.State, member);
			long points = Json.Long(boxes, "winningbox_point");
			long needed = Json.Long(TimeBoxService.Settings(call), "winningPoints", 10);
			if (points < needed)
			{
				throw new ServerError(IncomeService.NotYet, "winning points " + points + " of " + needed);
			}
			JsonObject box = TimeBoxService.Box(call, TimeBoxService.WinningBoxId(call, member));
			boxes["winningbox_point"] = 0;
			return TimeBoxService.Open(call, member, box);
		}

		/// <summary>
		/// The box of the seed's boxes, with its rewards.
		/// </summary>
		private static JsonObject Box(Call call, long boxId)
		{
			JsonObject box = Json.Find(Json.List(TimeBoxService.Settings(call), "boxes"), "id", boxId);
			if (box == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no box " + boxId);
			}
			return box;
		}

		/// <summary>
		/// The seed's box of that id given to the member (a box bought in the shop): its rewards.
		/// </summary>
		public static JsonArray GiveBox(Call call, Member member, long boxId)
		{
			return Rewards.Give(call.State, member, Json.Array(TimeBoxService.Box(call, boxId), "rewards"));
		}

		/// <summary>
		/// The box's rewards given; the answer carries BOX_ID and REWARD_LIST.
		/// </summary>
		private static JsonObject Open(Call call, Member member, JsonObject box)
		{
			JsonArray given = Rewards.Give(call.State, member, Json.Array(box, "rewards"));
			JsonObject answer = TimeBoxService.Answer(call, member);
			answer["BOX_ID"] = Json.Long(box, "id");
			answer["REWARD_LIST"] = given;
			return answer;
		}

		/// <summary>
		/// The request's slot, holding a box.
		/// </summary>
		private static JsonObject Slot(Call call, Member member)
		{
			JsonObject slot = Json.Find(Json.List(TimeBoxService.Boxes(call.State, member), "slot_list"), "slot_id", Json.Long(call.Body, "SLOT_ID"));
			if (slot == null || Json.Long(slot, "box_id") == 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no box in slot " + Json.Long(call.Body, "SLOT_ID"));
			}
			return slot;
		}

		/// <summary>
		/// Opens the slot's box (found before) and empties the slot.
		/// </summary>
		private static JsonObject OpenSlot(Call call, Member member, JsonObject slot, JsonObject box)
		{
			slot["box_id"] = 0;
			slot["box_state"] = 0;
			slot["box_time"] = 0;
			slot["ad_box"] = false;
			return TimeBoxService.Open(call, member, box);
		}

		private static JsonObject BoxOpen(Call call)
		{
			Member member = call.Boxer;
			JsonObject slot = TimeBoxService.Slot(call, member);
			if (Json.Int(slot, "box_state") != TimeBoxService.Ready && Json.Long(slot, "box_time") > GameState.Now)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the box in slot " + Json.Long(slot, "slot_id") + " is not ready");
			}
			return TimeBoxService.OpenSlot(call, member, slot, TimeBoxService.Box(call, Json.Long(slot, "box_id")));
		}

		private static JsonObject BoxOpenNow(Call call)
		{
			Member member = call.Boxer;
			JsonObject slot = TimeBoxService.Slot(call, member);
			JsonObject box = TimeBoxService.Box(call, Json.Long(slot, "box_id"));
			double minutes = Math.Max(0, Math.Ceiling(TimeSpan.FromTicks(Json.Long(slot, "box_time") - GameState.Now).TotalMinutes));
			member.Pay(Member.PriceCash, (long)Math.Ceiling(minutes * Json.Double(TimeBoxService.Settings(call), "openNowPricePerMinute")));
			return TimeBoxService.OpenSlot(call, member, slot, box);
		}

		private static JsonObject AdBoxOpen(Call call)
		{
			Member member = call.Boxer;
			JsonObject slot = TimeBoxService.Slot(call, member);
			JsonObject box = TimeBoxService.Box(call, Json.Long(slot, "box_id"));
			JsonArray units = Json.List(member.Data, "AD_INFO_LIST");
			JsonObject unit = Json.Find(units, "AD_ID", Json.Long(call.Body, "AD_ID"));
			if (!Json.Bool(slot, "ad_box") || unit == null || Json.Long(unit, "AD_ID") != Json.Long(TimeBoxService.Settings(call), "adUnitId"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no ad box in slot " + Json.Long(call.Body, "SLOT_ID"));
			}
			unit["REMAIN_COUNT"] = Json.Int(unit, "REMAIN_COUNT") - 1;
			unit["USE_COUNT"] = Json.Int(unit, "USE_COUNT") + 1;
			JsonObject answer = TimeBoxService.OpenSlot(call, member, slot, box);
			answer["AD_INFO_LIST"] = Json.Copy(units);
			return answer;
		}

		private static JsonObject TimeCut(Call call)
		{
			Member member = call.Boxer;
			JsonObject boxes = TimeBoxService.Boxes(call.State, member);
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
			return TimeBoxService.Answer(call, member);
		}
	}
}
