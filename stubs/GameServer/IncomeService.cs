// Stands in for the game's server: the part-time job's pay (extra income), collected once each period. The seed's
// extraIncome: {periodHours, goldBase, goldPerLevel} prices it: gold, goldBase plus goldPerLevel for each level.
//   ExtraIncome/RequestExtraIncomeReward -> REWARD_DATA {REWARD_TYPE, REWARD_VALUE}, REWARD_RESULT {TYPE, ID, VALUE},
//     NEXT_REWARD_TIME (ticks), USER_DATA (with NEXT_EXTRA_INCOME_TIME): refused before the member's
//     NEXT_EXTRA_INCOME_TIME; the pay given and the next time a period on.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class IncomeService
	{
		/// <summary>
		/// The error code of a thing that comes once a period (the pay, a box's timer) asked for before its time.
		/// </summary>
		public const int NotYet = 2049;

		public static void Register(Routes routes)
		{
			routes.Post("ExtraIncome/RequestExtraIncomeReward", IncomeService.Reward, changes: true);
		}

		private static JsonObject Reward(Call call)
		{
			Member member = call.Boxer;
			JsonObject income = Json.Section(call.State.Doc, "extraIncome");
			long next = Json.Long(member.User, "NEXT_EXTRA_INCOME_TIME");
			long now = GameState.Now;
			if (now < next)
			{
				throw new ServerError(IncomeService.NotYet, "the next pay is at " + new DateTime(next).ToString("u"));
			}
			long gold = Json.Long(income, "goldBase") + Json.Long(income, "goldPerLevel") * member.Level;
			JsonObject given = Rewards.Give(member, "G", 0, gold);
			long nextTime = now + TimeSpan.FromHours(Math.Max(0.01, Json.Double(income, "periodHours", 4))).Ticks;
			member.User["NEXT_EXTRA_INCOME_TIME"] = nextTime;
			PlayLogs.Add(member, PlayLogs.PartTimeWorkCount, 0, 1);

			JsonObject answer = CharacterService.UserAnswer(member);
			JsonObject data = Json.NewObject();
			data["REWARD_TYPE"] = "G";
			data["REWARD_VALUE"] = gold;
			answer["REWARD_DATA"] = data;
			answer["REWARD_RESULT"] = given;
			answer["NEXT_REWARD_TIME"] = nextTime;
			return answer;
		}
	}
}
