// Stands in for the game's server: what a fight asks while it runs.
//   MatchBase/requestDownRecovery CURRENT_IMMEDIATELY_COUNT, AD_ID? -> USER_DATA, AD_INFO_LIST (for an ad): the player's boxer, down, gets up
//     at once: the price is match.instantRecovery's (price times the recoveries used before in this fight, plus
//     one; payType "G" gold or "C" cash, as the client's INSTANT_HP_RECOVERY_PAY_ID says), none for a rewarded ad (a view
//     of the member's ad unit used, AdUnits);
//     at most max recoveries a fight, and only while a fight is on.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class FightService
	{
		public static void Register(Routes routes)
		{
			routes.Post("MatchBase/requestDownRecovery", FightService.DownRecovery, changes: true);
		}

		private static JsonObject DownRecovery(Call call)
		{
			Member member = call.Boxer;
			JsonObject rule = Json.Object(Json.Section(call.State.Doc, "match"), "instantRecovery");
			long used = Json.Long(call.Body, "CURRENT_IMMEDIATELY_COUNT");
			if (!member.Record.ContainsKey("MATCH"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no fight on");
			}
			if (used < 0 || used >= Json.Long(rule, "max"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no recovery left: " + used + " used");
			}
			JsonArray adUnits = null;
			if (call.Body.ContainsKey("AD_ID"))
			{
				member.UseAdView(Json.Long(call.Body, "AD_ID"));
				adUnits = (JsonArray)Json.Copy(Json.List(member.Data, "AD_INFO_LIST"));
			}
			else
			{
				member.Pay(Json.String(rule, "payType", Member.PriceGold), Json.Long(rule, "price") * (used + 1));
			}
			JsonObject answer = CharacterService.UserAnswer(member);
			if (adUnits != null)
			{
				answer["AD_INFO_LIST"] = adUnits;
			}
			return answer;
		}
	}
}
