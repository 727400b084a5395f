// Stands in for the game's server: the division league's tables, computed from the state. The entries are the
// seed's league rankers and every member who has a character, each with its DIVISION and SCORE (the members'
// from their PLAYER_LEAGUE_DATA); a ranking is one division's entries by score, best first.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class League
	{
		/// <summary>
		/// Every entry of the league: [{MEMBER_IDX, USER_NAME, COUNTRY, LEVEL, DIVISION, SCORE, THUMBNAIL_URL,
		/// LastSessionUpdateTime}].
		/// </summary>
		public static List<JsonObject> Entries(GameState state)
		{
			List<JsonObject> entries = new List<JsonObject>();
			foreach (JsonObject ranker in Json.Objects(Json.Array(Json.Section(state.Doc, "league"), "rankers")))
			{
				entries.Add(Json.CopyObject(ranker));
			}
			foreach (Member member in state.Members)
			{
				if (member.HasCharacter && !Json.Has(member.Record, "WITHDRAW_TIME"))
				{
					entries.Add(League.Entry(member));
				}
			}
			return entries;
		}

		public static JsonObject Entry(Member member)
		{
			JsonObject user = member.User;
			JsonObject entry = Json.NewObject();
			entry["MEMBER_IDX"] = member.Idx;
			entry["USER_NAME"] = member.UserName;
			entry["COUNTRY"] = Json.String(user, "COUNTRY", string.Empty);
			entry["LEVEL"] = member.Level;
			entry["DIVISION"] = League.Division(member);
			entry["SCORE"] = member.LeagueScore;
			entry["THUMBNAIL_URL"] = Json.String(user, "PROFILE_IMG_URL", string.Empty);
			entry["LastSessionUpdateTime"] = Json.Long(member.Record, "LAST_LOGIN");
			return entry;
		}

		public static int Division(Member member)
		{
			return Json.Int(member.League, "DIVISION", 1);
		}

		/// <summary>
		/// The ranking of a division (DIVISION_RANKING, RANKING_DATA): its entries by score, each with its RANK.
		/// </summary>
		public static JsonArray Ranking(GameState state, int division)
		{
			List<JsonObject> entries = League.Entries(state).FindAll((JsonObject e) => Json.Int(e, "DIVISION", 1) == division);
			return League.Ranked(entries);
		}

		/// <summary>
		/// The ranking of the whole league (RequestDivisionTopRanking), with TODAY_RANK and YESTERDAY_RANK (a
		/// ranker's as the seed holds it, else today's).
		/// </summary>
		public static JsonArray TopRanking(GameState state, int maxRank)
		{
			JsonArray ranked = League.Ranked(League.Entries(state));
			JsonArray top = new JsonArray();
			foreach (JsonObject entry in Json.Objects(ranked))
			{
				if (top.Count >= maxRank)
				{
					break;
				}
				JsonObject copy = Json.CopyObject(entry);
				copy["TODAY_RANK"] = Json.Int(entry, "RANK");
				copy["YESTERDAY_RANK"] = Json.Int(entry, "YESTERDAY_RANK", Json.Int(entry, "RANK"));
				top.Add(copy);
			}
			return top;
		}

		private static JsonArray Ranked(List<JsonObject> entries)
		{
			entries.Sort((JsonObject a, JsonObject b) =>
			{
				int byScore = Json.Long(b, "SCORE").CompareTo(Json.Long(a, "SCORE"));
				return byScore != 0 ? byScore : Json.Long(a, "MEMBER_IDX").CompareTo(Json.Long(b, "MEMBER_IDX"));
			});
			JsonArray ranked = new JsonArray();
			int rank = 1;
			foreach (JsonObject entry in entries)
			{
				JsonObject copy = Json.CopyObject(entry);
				copy["RANK"] = rank++;
				ranked.Add(copy);
			}
			return ranked;
		}

		public static JsonObject Find(JsonArray ranking, long memberIdx)
		{
			return Json.Find(ranking, "MEMBER_IDX", memberIdx);
		}
	}
}
