// Stands in for the game's server: its state in memory. One JSON document, seeded from a small file (seed.json):
// the service settings, the tables the server hands out (levels, resources, shop, opponents, league), the
// template of a new member and the members. With --state, the document is read from that file when it exists and
// written back after each request that changed it; the sessions live in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class GameState
	{
		private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

		private GameState(JsonObject doc, string source, string statePath)
		{
			this.Doc = doc;
			this.Source = source;
			this.StatePath = statePath;
			this.Members = new List<Member>();
			foreach (JsonObject record in Json.Objects(Json.List(doc, "members")))
			{
				this.Members.Add(new Member(record));
				// A seed's mail gives the days it has left (ExpireDays): it expires that long after the state is seeded.
				foreach (JsonObject mail in Json.Objects(Json.Array(record, "MAIL")))
				{
					if (Json.Has(mail, "ExpireDays"))
					{
						mail["ExpireDate"] = GameState.Now + TimeSpan.FromDays(Json.Double(mail, "ExpireDays")).Ticks;
						mail.Remove("ExpireDays");
					}
				}
			}
			// So does an in-game event (EndDays): it ends that long after the state is seeded.
			foreach (JsonObject gameEvent in Json.Objects(Json.Array(doc, "inGameEvents")))
			{
				if (Json.Has(gameEvent, "EndDays"))
				{
					gameEvent["EndTime"] = GameState.Now + TimeSpan.FromDays(Json.Double(gameEvent, "EndDays")).Ticks;
					gameEvent.Remove("EndDays");
				}
			}
		}

		public JsonObject Doc { get; private set; }

		/// <summary>
		/// Where the state was read from (for the start's message).
		/// </summary>
		public string Source { get; private set; }

		public string StatePath { get; private set; }

		public List<Member> Members { get; private set; }

		public JsonObject Service
		{
			get { return Json.Section(this.Doc, "service"); }
		}

		public static long Now
		{
			get { return DateTime.UtcNow.Ticks; }
		}

		public static GameState Load(string seedPath, string statePath)
		{
			string path = (statePath != null && File.Exists(statePath)) ? statePath : seedPath;
			JsonObject doc = Json.ParseObject(File.ReadAllText(path));
			return new GameState(doc, path, statePath);
		}

		/// <summary>
		/// Writes the document to the state file, if there is one (through a temporary file, so a stop midway
		/// leaves the last whole state).
		/// </summary>
		public void Save()
		{
			if (this.StatePath == null)
			{
				return;
			}
			string temp = this.StatePath + ".tmp";
			File.WriteAllText(temp, Json.WriteFile(this.Doc));
			File.Move(temp, this.StatePath, true);
		}

		//--------------------------------------------------------------
		// Members
		//--------------------------------------------------------------
		public Member FindMember(long memberIdx)
		{
			foreach (Member member in this.Members)
			{
				if (member.Idx == memberIdx)
				{
					return member;
				}
			}
			return null;
		}

		public Member FindByToken(string gameToken)
		{
			if (string.IsNullOrEmpty(gameToken))
			{
				return null;
			}
			foreach (Member member in this.Members)
			{
				if (member.GameToken == gameToken)
				{
					return member;
				}
			}
			return null;
		}

		public Member FindByPlatform(int platformType, string platformId)
		{
			if (string.IsNullOrEmpty(platformId))
			{
				return null;
			}
			foreach (Member member in this.Members)
			{
				if (member.HasPlatform(platformType, platformId))
				{
					return member;
				}
			}
			return null;
		}

		public Member FindByName(string userName)
		{
			foreach (Member member in this.Members)
			{
				if (member.HasCharacter && string.Equals(member.UserName, userName, StringComparison.OrdinalIgnoreCase))
				{
					return member;
				}
			}
			return null;
		}

		/// <summary>
		/// A new member from the seed's template (no character yet: the client then runs its tutorial and makes
		/// one), with the next member number and a new game token.
		/// </summary>
		public Member CreateMember()
		{
			long idx = Json.Long(this.Doc, "nextMemberIdx", 1);
			foreach (Member member in this.Members)
			{
				idx = Math.Max(idx, member.Idx + 1);
			}
			this.Doc["nextMemberIdx"] = idx + 1;

			JsonObject record = Json.NewObject();
			record["MEMBER_IDX"] = idx;
			record["GAME_TOKEN"] = GameState.NewKey("token");
			record["PLATFORM_LIST"] = new JsonArray();
			record["CREATED"] = GameState.Now;
			JsonObject data = Json.CopyObject(Json.Object(this.Doc, "newMember"));
			record["DATA"] = data;
			// Serial numbers go on after the template's items.
			long sn = 0;
			foreach (KeyValuePair<string, JsonNode> section in data)
			{
				foreach (JsonObject item in Json.Objects(section.Value as JsonArray))
				{
					sn = Math.Max(sn, Json.Long(item, "sn"));
				}
			}
			record["NEXT_SN"] = sn + 1;
			Json.List(this.Doc, "members").Add(record);

			Member created = new Member(record);
			created.User["MEMBER_IDX"] = idx;
			this.Members.Add(created);
			return created;
		}

		public static string NewKey(string prefix)
		{
			return prefix + "-" + Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
		}

		//--------------------------------------------------------------
		// Sessions
		//--------------------------------------------------------------
		private TimeSpan SessionTime
		{
			get { return TimeSpan.FromSeconds(Json.Double(this.Service, "sessionSeconds", 600)); }
		}

		/// <summary>
		/// A new session for a login; the member's earlier sessions end.
		/// </summary>
		public Session OpenSession(Member member)
		{
			List<string> ended = new List<string>();
			foreach (Session old in this.sessions.Values)
			{
				if (old.MemberIdx == member.Idx)
				{
					ended.Add(old.Key);
				}
			}
			foreach (string key in ended)
			{
				this.sessions.Remove(key);
			}
			Session session = new Session { Key = GameState.NewKey("session"), MemberIdx = member.Idx, LastSeen = DateTime.UtcNow };
			this.sessions[session.Key] = session;
			return session;
		}

		/// <summary>
		/// The member of a live session with that key and member number; the request keeps the session alive.
		/// </summary>
		public Member CheckSession(string sessionKey, long memberIdx)
		{
			Session session;
			if (string.IsNullOrEmpty(sessionKey) || !this.sessions.TryGetValue(sessionKey, out session) || session.MemberIdx != memberIdx)
			{
				throw new ServerError(ErrorCode.InvalidSession, "no session " + (sessionKey ?? "(none)") + " for member " + memberIdx);
			}
			DateTime now = DateTime.UtcNow;
			if (now - session.LastSeen > this.SessionTime)
			{
				this.sessions.Remove(sessionKey);
				throw new ServerError(ErrorCode.InvalidSession, "the session ran out", true);
			}
			session.LastSeen = now;
			Member member = this.FindMember(memberIdx);
			if (member == null)
			{
				throw new ServerError(ErrorCode.InvalidSession, "no member " + memberIdx);
			}
			return member;
		}

		public void CloseSessions(Member member)
		{
			List<string> ended = new List<string>();
			foreach (Session session in this.sessions.Values)
			{
				if (session.MemberIdx == member.Idx)
				{
					ended.Add(session.Key);
				}
			}
			foreach (string key in ended)
			{
				this.sessions.Remove(key);
			}
		}

		//--------------------------------------------------------------
		// Tables
		//--------------------------------------------------------------
		/// <summary>
		/// The level table (LEVEL_TABLE): [{level, requireExp, maxAp}], requireExp being the experience from the level
		/// before to this one.
		/// </summary>
		public JsonArray Levels
		{
			get { return Json.List(this.Doc, "levels"); }
		}

		/// <summary>
		/// The experience from level-1 to level; 0 past the table's top.
		/// </summary>
		public long RequireExp(int level)
		{
			JsonObject row = Json.Find(this.Levels, "level", level);
			return row == null ? 0 : Json.Long(row, "requireExp");
		}

		/// <summary>
		/// The AP a charge fills up to at the level: the maxAp of the level's row, else of the nearest row below it
		/// (the client keeps the last level's).
		/// </summary>
		public long MaxAp(int level)
		{
			JsonObject best = null;
			foreach (JsonObject row in Json.Objects(this.Levels))
			{
				if (Json.Int(row, "level") <= level && (best == null || Json.Int(row, "level") > Json.Int(best, "level")))
				{
					best = row;
				}
			}
			return best == null ? 0 : Json.Long(best, "maxAp");
		}

		/// <summary>
		/// A seed text with the server's own address put in for "{base}".
		/// </summary>
		public static string WithBase(string text, string baseUrl)
		{
			return text == null ? null : text.Replace("{base}", baseUrl);
		}
	}
}
