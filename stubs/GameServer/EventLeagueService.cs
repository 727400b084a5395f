// Stands in for the game's server: the event league's fights (its data and the member's progress: LobbyService).
//   EventLeague/requestGameStart EVENT_ID, EVENT_DIFFICULTY, EVENT_NPC_ID -> USER_DATA, AP_REMAIN_INFO (the tickets
//     left, {TicketID, TicketHoldingAmount}): the seed's event must be running (EVENT_START_DATE..EVENT_END_DATE), the
//     NPC one of that difficulty's, open to the member (the first by ORDER, or the one after an NPC it has beaten);
//     the fight costs the NPC's REQUIRE_AP in the seed's event tickets (eventLeague.ticketId, the member's
//     GACHA_TICKET_LIST) and is kept as the member's match (STATE "event").
//   EventLeague/requestGameResult MATCH_ANALYTICS{EventID, EventDifficulty, EventNpcID, Winner} -> MATCH_RESULT,
//     EVENT_LEAGUE_PROGRESS, PLAY_LOG_LIST, USER_DATA: the match must be that event fight; a win gives the NPC's GOLD
//     and EXP (a loss a third of the experience) and, the first time, adds the NPC to the member's progress.
using System;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class EventLeagueService
	{
		public static void Register(Routes routes)
		{
			routes.Post("EventLeague/requestGameStart", EventLeagueService.GameStart, changes: true);
			routes.Post("EventLeague/requestGameResult", EventLeagueService.GameResult, changes: true);
		}

		private static JsonObject EventNpc(Call call, long eventId, long difficulty, long npcId, out JsonObject previous)
		{
			JsonObject eventLeague = Json.Section(call.State.Doc, "eventLeague");
			JsonObject info = Json.Object(eventLeague, "EVENT_LEAGUE_INFO");
			if (info == null || Json.Long(info, "EVENT_ID") != eventId)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no event league " + eventId);
			}
			DateTime start = EventLeagueService.Date(info, "EVENT_START_DATE", DateTime.MinValue);
			DateTime end = EventLeagueService.Date(info, "EVENT_END_DATE", DateTime.MaxValue);
			if (DateTime.UtcNow < start || DateTime.UtcNow > end)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "event league " + eventId + " is not running");
			}
			JsonObject found = null;
			previous = null;
			foreach (JsonObject npc in Json.Objects(Json.Array(eventLeague, "EVENT_LEAGUE_NPC")))
			{
				if (Json.Long(npc, "EVENT_ID") != eventId || Json.Long(npc, "EVENT_DIFFICULTY") != difficulty)
				{
					continue;
				}
				if (Json.Long(npc, "EVENT_NPC_ID") == npcId)
				{
					found = npc;
				}
			}
			if (found == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no event NPC " + npcId);
			}
			foreach (JsonObject npc in Json.Objects(Json.Array(eventLeague, "EVENT_LEAGUE_NPC")))
			{
				if (Json.Long(npc, "EVENT_ID") == eventId && Json.Long(npc, "EVENT_DIFFICULTY") == difficulty && Json.Int(npc, "ORDER") < Json.Int(found, "ORDER")
					&& (previous == null || Json.Int(npc, "ORDER") > Json.Int(previous, "ORDER")))
				{
					previous = npc;
				}
			}
			return found;
		}

		private static DateTime Date(JsonObject obj, string key, DateTime fallback)
		{
			DateTime date;
			string text = Json.String(obj, key);
			if (text == null || !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date))
			{
				return fallback;
			}
			return date;
		}

		private static JsonObject Cleared(Member me, long eventId, long difficulty, long npcId)
		{
			foreach (JsonObject progress in Json.Objects(Json.List(me.Data, "EVENT_LEAGUE_PROGRESS")))
			{
				if (Json.Long(progress, "EVENT_ID") == eventId && Json.Long(progress, "EVENT_DIFFICULTY") == difficulty && Json.Long(progress, "EVENT_NPC_ID") == npcId)
				{
					return progress;
				}
			}
			return null;
		}

		private static JsonObject GameStart(Call call)
		{
			Member me = call.Boxer;
			long eventId = Json.Long(call.Body, "EVENT_ID");
			long difficulty = Json.Long(call.Body, "EVENT_DIFFICULTY");
			long npcId = Json.Long(call.Body, "EVENT_NPC_ID");
			JsonObject previous;
			JsonObject npc = EventLeagueService.EventNpc(call, eventId, difficulty, npcId, out previous);
			if (previous != null && EventLeagueService.Cleared(me, eventId, difficulty, Json.Long(previous, "EVENT_NPC_ID")) == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "event NPC " + npcId + " is locked");
			}
			long ticketId = Json.Long(Json.Section(call.State.Doc, "eventLeague"), "ticketId");
			JsonObject tickets = Json.Find(Json.List(me.Data, "GACHA_TICKET_LIST"), "TicketID", ticketId);
			long cost = Json.Long(npc, "REQUIRE_AP");
			long held = tickets != null ? Json.Long(tickets, "TicketHoldingAmount") : 0;
			if (held < cost)
			{
				throw new ServerError(ErrorCode.NotEnoughAp, "not enough event tickets: " + held + " < " + cost);
			}
			if (tickets != null)
			{
				tickets["TicketHoldingAmount"] = held - cost;
			}

			JsonObject match = Json.NewObject();
			match["STATE"] = "event";
			match["EVENT_ID"] = eventId;
			match["EVENT_DIFFICULTY"] = difficulty;
			match["EVENT_NPC_ID"] = npcId;
			me.Record["MATCH"] = match;

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["AP_REMAIN_INFO"] = tickets != null ? Json.CopyObject(tickets) : null;
			return answer;
		}

		private static JsonObject GameResult(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = Json.Object(me.Record, "MATCH");
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (match == null || Json.String(match, "STATE") != "event" || analytics == null
				|| Json.Long(analytics, "EventID") != Json.Long(match, "EVENT_ID")
				|| Json.Long(analytics, "EventDifficulty") != Json.Long(match, "EVENT_DIFFICULTY")
				|| Json.Long(analytics, "EventNpcID") != Json.Long(match, "EVENT_NPC_ID"))
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no event league fight with that opponent started");
			}
			long eventId = Json.Long(match, "EVENT_ID");
			long difficulty = Json.Long(match, "EVENT_DIFFICULTY");
			long npcId = Json.Long(match, "EVENT_NPC_ID");
			JsonObject previous;
			JsonObject npc = EventLeagueService.EventNpc(call, eventId, difficulty, npcId, out previous);
			bool won = MatchService.PlayerWon(call, analytics);
			long gold = won ? Json.Long(npc, "GOLD") : 0;
			long exp = won ? Json.Long(npc, "EXP") : Json.Long(npc, "EXP") / 3;
			me.Gold += gold;
			JsonObject levelUp = me.AddExp(exp, call.State);
			PlayLogs.Add(me, PlayLogs.GoldAcquireCount, 0, gold);
			me.Record.Remove("MATCH");
			if (won && EventLeagueService.Cleared(me, eventId, difficulty, npcId) == null)
			{
				JsonObject clear = Json.NewObject();
				clear["EVENT_ID"] = eventId;
				clear["EVENT_DIFFICULTY"] = difficulty;
				clear["EVENT_NPC_ID"] = npcId;
				Json.List(me.Data, "EVENT_LEAGUE_PROGRESS").Add(clear);
			}

			JsonObject answer = Json.NewObject();
			answer["MATCH_RESULT"] = MatchService.MatchResult(exp, gold, levelUp);
			answer["EVENT_LEAGUE_PROGRESS"] = Json.Copy(Json.List(me.Data, "EVENT_LEAGUE_PROGRESS"));
			answer["PLAY_LOG_LIST"] = Json.Copy(PlayLogs.List(me));
			answer["USER_DATA"] = CharacterService.UserAnswer(me)["USER_DATA"].DeepClone();
			return answer;
		}
	}
}
