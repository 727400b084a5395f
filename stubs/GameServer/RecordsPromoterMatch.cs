// Stands in for the game's server: the promoter match. A promoter offers the member the seed's promoterMatch.matches in
// turn; an offer is set (MATCH_SCHEDULED) once the member has fought the match's fightsBefore league fights since it
// was made (its PLAY_LOG_LIST counters of league wins and losses), and may then be fought for hours. The member's offer
// is DATA PROMOTERMATCH_INFO {MATCH_ID, MATCH_LIMIT_TIME, MATCH_SCHEDULED, LEFT_MATCH_COUNT} (the game data hands it
// out too), with the league fights counted at the offer and the fight's state in the record's PROMOTER.
//   PromoterMatch/RequestPromoterMatchInfo -> PROMOTERMATCH_INFO (the offer as the member's fights have brought it)
//   PromoterMatch/RequestPromoterMatchEnemyInfo -> PICKED_NPC_DATA (the set match's opponent, the seed's opponent the
//     match names)
//   PromoterMatch/RequestGameStart -> USER_DATA: the set match, not expired; costs the seed's AP.
//   PromoterMatch/RequestGameResult MATCH_ANALYTICS{EnemyMemberIdx, Winner}, IS_WIN -> USER_DATA, WEALTH_DATA,
//     PROMOTERMATCH_REWARD (a win: the match's reward, given), PROMOTERMATCH_INFO: the offer is spent and the next made.
//   PromoterMatch/RequestAdBonus AD_ID -> USER_DATA, AD_INFO_LIST: a view of the member's ad unit raises the reward of
//     the set match by the match's adTimes (before the fight, once; the raise is given with a win); the unit's VALUE is
//     the raise in force (1 until the view, back to 1 with the next offer), the poster's multiplier.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RecordsPromoterMatch
	{
		public static void Register(Routes routes)
		{
			routes.Post("PromoterMatch/RequestPromoterMatchInfo", RecordsPromoterMatch.Info, changes: true);
			routes.Post("PromoterMatch/RequestPromoterMatchEnemyInfo", RecordsPromoterMatch.EnemyInfo);
			routes.Post("PromoterMatch/RequestGameStart", RecordsPromoterMatch.Start, changes: true);
			routes.Post("PromoterMatch/RequestGameResult", RecordsPromoterMatch.Result, changes: true);
			routes.Post("PromoterMatch/RequestAdBonus", RecordsPromoterMatch.AdBonus, changes: true);
		}

		private static JsonArray Matches(Call call)
		{
			return Json.Array(Json.Section(call.State.Doc, "promoterMatch"), "matches");
		}

		private static JsonObject Match(Call call, long matchId)
		{
			JsonObject match = Json.Find(RecordsPromoterMatch.Matches(call), "MATCH_ID", matchId);
			if (match == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no promoter match " + matchId);
			}
			return match;
		}

		/// <summary>
		/// The league fights the member has fought (its counters of league wins and losses).
		/// </summary>
		private static long LeagueFights(Member me)
		{
			long fights = 0;
			foreach (JsonObject log in Json.Objects(PlayLogs.List(me)))
			{
				int type = Json.Int(log, "LOG_TYPE");
				if (type == PlayLogs.ChallengerWinMatchTypeCount || type == PlayLogs.ChallengerLoseMatchTypeCount)
				{
					fights += Json.Long(log, "LOG_VALUE");
				}
			}
			return fights;
		}

		/// <summary>
		/// The promoter's offer after the one given (the seed's matches in turn, the first after the last).
		/// </summary>
		private static JsonObject Offer(Call call, Member me, long after)
		{
			JsonArray matches = RecordsPromoterMatch.Matches(call);
			if (matches == null || matches.Count == 0)
			{
				return null;
			}
			int next = 0;
			for (int i = 0; i < matches.Count; i++)
			{
				if (Json.Long((JsonObject)matches[i], "MATCH_ID") == after)
				{
					next = (i + 1) % matches.Count;
				}
			}
			JsonObject match = (JsonObject)matches[next];
			JsonObject offer = Json.NewObject();
			offer["MATCH_ID"] = Json.Long(match, "MATCH_ID");
			offer["MATCH_LIMIT_TIME"] = 0;
			offer["MATCH_SCHEDULED"] = false;
			offer["LEFT_MATCH_COUNT"] = Json.Int(match, "fightsBefore");
			me.Data["PROMOTERMATCH_INFO"] = offer;
			JsonObject raised = Json.Find(Json.Array(me.Data, "AD_INFO_LIST"), "AD_ID", Json.Long(Json.Object(me.Record, "PROMOTER"), "AD_ID"));
			if (raised != null)
			{
				raised["VALUE"] = 1;
			}
			JsonObject promoter = Json.NewObject();
			promoter["FIGHTS_AT_OFFER"] = RecordsPromoterMatch.LeagueFights(me);
			me.Record["PROMOTER"] = promoter;
			return offer;
		}

		/// <summary>
		/// The member's offer as its league fights have brought it: set once none is left, made anew when it ran out
		/// of time unfought.
		/// </summary>
		private static JsonObject Current(Call call, Member me)
		{
			JsonObject offer = Json.Object(me.Data, "PROMOTERMATCH_INFO");
			if (offer == null || Json.Long(offer, "MATCH_ID") == 0)
			{
				return RecordsPromoterMatch.Offer(call, me, 0);
			}
			if (Json.Bool(offer, "MATCH_SCHEDULED"))
			{
				if (Json.Long(offer, "MATCH_LIMIT_TIME") <= DateTime.UtcNow.Ticks)
				{
					return RecordsPromoterMatch.Offer(call, me, Json.Long(offer, "MATCH_ID"));
				}
				return offer;
			}
			JsonObject match = RecordsPromoterMatch.Match(call, Json.Long(offer, "MATCH_ID"));
			long fought = RecordsPromoterMatch.LeagueFights(me) - Json.Long(Json.Section(me.Record, "PROMOTER"), "FIGHTS_AT_OFFER");
			long left = Math.Max(0, Json.Int(match, "fightsBefore") - fought);
			offer["LEFT_MATCH_COUNT"] = left;
			if (left == 0)
			{
				offer["MATCH_SCHEDULED"] = true;
				offer["MATCH_LIMIT_TIME"] = DateTime.UtcNow.AddHours(Json.Double(match, "hours", 24)).Ticks;
			}
			return offer;
		}

		/// <summary>
		/// The set match the member may fight now, or the refusal.
		/// </summary>
		private static JsonObject SetMatch(Call call, Member me)
		{
			JsonObject offer = RecordsPromoterMatch.Current(call, me);
			if (!Json.Bool(offer, "MATCH_SCHEDULED") || Json.Long(offer, "MATCH_LIMIT_TIME") <= DateTime.UtcNow.Ticks)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no promoter match set");
			}
			return RecordsPromoterMatch.Match(call, Json.Long(offer, "MATCH_ID"));
		}

		private static JsonObject Info(Call call)
		{
			JsonObject answer = Json.NewObject();
			answer["PROMOTERMATCH_INFO"] = Json.CopyObject(RecordsPromoterMatch.Current(call, call.Boxer));
			return answer;
		}

		private static JsonObject EnemyInfo(Call call)
		{
			JsonObject match = RecordsPromoterMatch.SetMatch(call, call.Boxer);
			JsonObject opponent = Json.Find(Json.Array(call.State.Doc, "opponents"), "MemberIdx", Json.Long(match, "opponent"));
			if (opponent == null)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "no opponent " + Json.Long(match, "opponent"));
			}
			JsonObject enemy = Json.CopyObject(opponent);
			enemy.Remove("Gold");
			if (Json.Get(enemy, "ClanSkillSlot") is JsonArray)
			{
				enemy["ClanSkillSlot"] = null;
			}
			JsonObject answer = Json.NewObject();
			answer["PICKED_NPC_DATA"] = enemy;
			return answer;
		}

		private static JsonObject Start(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = RecordsPromoterMatch.SetMatch(call, me);
			long cost = Json.Long(Json.Section(call.State.Doc, "match"), "apCost");
			long ap = Json.Long(me.User, "AP");
			if (ap < cost)
			{
				throw new ServerError(ErrorCode.NotEnoughAp, "not enough AP: " + ap + " < " + cost);
			}
			me.User["AP"] = ap - cost;
			JsonObject promoter = Json.Section(me.Record, "PROMOTER");
			promoter["STATE"] = "fighting";
			promoter["MATCH_ID"] = Json.Long(match, "MATCH_ID");
			return CharacterService.UserAnswer(me);
		}

		private static JsonObject Result(Call call)
		{
			Member me = call.Boxer;
			JsonObject promoter = Json.Section(me.Record, "PROMOTER");
			if (Json.String(promoter, "STATE") != "fighting")
			{
				throw new ServerError(ErrorCode.NoFightStarted, "no promoter match started");
			}
			JsonObject match = RecordsPromoterMatch.Match(call, Json.Long(promoter, "MATCH_ID"));
			JsonObject analytics = Json.Object(call.Body, "MATCH_ANALYTICS");
			if (analytics != null && Json.Has(analytics, "EnemyMemberIdx") && Json.Long(analytics, "EnemyMemberIdx") != Json.Long(match, "opponent"))
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the result is not of the promoter match");
			}
			bool won = Json.Bool(call.Body, "IS_WIN");
			JsonNode reward = null;
			if (won)
			{
				int times = Math.Max(1, Json.Int(promoter, "BONUS_TIMES", 1));
				JsonArray rewards = new JsonArray();
				foreach (JsonObject item in Json.Objects(Json.Array(match, "reward")))
				{
					JsonObject raised = Json.CopyObject(item);
					raised["VALUE"] = Json.Long(item, "VALUE") * times;
					rewards.Add(raised);
				}
				reward = Rewards.Give(call.State, me, rewards);
			}
			me.Record.Remove("PROMOTER");
			JsonObject next = RecordsPromoterMatch.Offer(call, me, Json.Long(match, "MATCH_ID"));

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["WEALTH_DATA"] = Json.CopyObject(Json.Object(me.Data, "WEALTH_DATA"));
			if (reward != null)
			{
				answer["PROMOTERMATCH_REWARD"] = reward;
			}
			answer["PROMOTERMATCH_INFO"] = Json.CopyObject(next);
			return answer;
		}

		private static JsonObject AdBonus(Call call)
		{
			Member me = call.Boxer;
			JsonObject match = RecordsPromoterMatch.SetMatch(call, me);
			JsonObject promoter = Json.Section(me.Record, "PROMOTER");
			if (Json.Int(promoter, "BONUS_TIMES", 1) > 1)
			{
				throw new ServerError(ErrorCode.ParameterMismatch, "the bonus was raised already");
			}
			JsonObject unit = me.UseAdView(Json.Long(call.Body, "AD_ID"));
			promoter["BONUS_TIMES"] = Math.Max(1, Json.Int(match, "adTimes", 1));
			promoter["AD_ID"] = Json.Long(call.Body, "AD_ID");
			unit["VALUE"] = Json.Int(promoter, "BONUS_TIMES");

			JsonObject answer = CharacterService.UserAnswer(me);
			answer["AD_INFO_LIST"] = Json.Copy(Json.List(me.Data, "AD_INFO_LIST"));
			return answer;
		}
	}
}
