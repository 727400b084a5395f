// Stands in for the game's server: the member's out-game guide (the lobby's guide indicators: one set at a time,
// waiting for its begin conditions, then shown until its end conditions hold).
//   Tutorial/SetIndicator   INDICATOR_ID -> INDICATOR_LIST, CURRENT_INDICATOR_STATE: the set becomes the current
//     one, waiting to begin (a cleared set is refused)
//   Tutorial/StartIndicator INDICATOR_ID -> the same: the current set, waiting to begin, is shown (STATE End: it
//     waits for its end)
//   Tutorial/EndIndicator   INDICATOR_ID -> the same: the current set, shown, is cleared; the next set of the
//     seed's "indicatorSets" (not cleared yet) becomes the current one, waiting to begin, else none (id 0)
// INDICATOR_LIST is the cleared sets [{INDICATOR_ID}], CURRENT_INDICATOR_STATE {INDICATOR_ID, STATE} (STATE 0 none,
// 1 waiting to begin, 2 shown and waiting to end), as in the game data.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class AccountService
	{
		private const int StateNone = 0;
		private const int StateBegin = 1;
		private const int StateEnd = 2;

		public static void Register(Routes routes)
		{
			routes.Post("Tutorial/SetIndicator", AccountService.SetIndicator, changes: true);
			routes.Post("Tutorial/StartIndicator", AccountService.StartIndicator, changes: true);
			routes.Post("Tutorial/EndIndicator", AccountService.EndIndicator, changes: true);
		}

		private static JsonObject SetIndicator(Call call)
		{
			Member member = call.Boxer;
			int id = AccountService.RequestedId(call);
			if (AccountService.IsCleared(member, id))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "indicator " + id + " is cleared");
			}
			AccountService.SetCurrent(member, id, AccountService.StateBegin);
			return AccountService.Answer(member);
		}

		private static JsonObject StartIndicator(Call call)
		{
			Member member = call.Boxer;
			int id = AccountService.RequestedId(call);
			AccountService.CheckCurrent(member, id, AccountService.StateBegin);
			AccountService.SetCurrent(member, id, AccountService.StateEnd);
			return AccountService.Answer(member);
		}

		private static JsonObject EndIndicator(Call call)
		{
			Member member = call.Boxer;
			int id = AccountService.RequestedId(call);
			AccountService.CheckCurrent(member, id, AccountService.StateEnd);
			JsonObject cleared = Json.NewObject();
			cleared["INDICATOR_ID"] = id;
			Json.List(member.Data, "INDICATOR_LIST").Add(cleared);

			int next = 0;
			JsonArray sets = Json.Array(call.State.Doc, "indicatorSets");
			if (sets != null)
			{
				bool after = false;
				foreach (JsonNode node in sets)
				{
					int set = (int)Json.Long(node);
					if (after && !AccountService.IsCleared(member, set))
					{
						next = set;
						break;
					}
					after = after || set == id;
				}
			}
			AccountService.SetCurrent(member, next, next != 0 ? AccountService.StateBegin : AccountService.StateNone);
			return AccountService.Answer(member);
		}

		private static int RequestedId(Call call)
		{
			int id = Json.Int(call.Body, "INDICATOR_ID");
			if (id <= 0)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no INDICATOR_ID");
			}
			return id;
		}

		private static void CheckCurrent(Member member, int id, int state)
		{
			JsonObject current = Json.Object(member.Data, "CURRENT_INDICATOR_STATE");
			if (current == null || Json.Int(current, "INDICATOR_ID") != id || Json.Int(current, "STATE") != state)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "indicator " + id + " is not the current one in state " + state);
			}
		}

		private static bool IsCleared(Member member, int id)
		{
			return Json.Find(Json.List(member.Data, "INDICATOR_LIST"), "INDICATOR_ID", id) != null;
		}

		private static void SetCurrent(Member member, int id, int state)
		{
			JsonObject current = Json.NewObject();
			current["INDICATOR_ID"] = id;
			current["STATE"] = state;
			member.Data["CURRENT_INDICATOR_STATE"] = current;
		}

		private static JsonObject Answer(Member member)
		{
			JsonObject answer = Json.NewObject();
			answer["INDICATOR_LIST"] = Json.Copy(Json.List(member.Data, "INDICATOR_LIST"));
			answer["CURRENT_INDICATOR_STATE"] = Json.Copy(Json.Object(member.Data, "CURRENT_INDICATOR_STATE"));
			return answer;
		}
	}
}
