// Stands in for the game's server: the member's play-log counters (PLAY_LOG_LIST: [{LOG_TYPE, SUB_TYPE,
// LOG_VALUE}], the client's PlayLog), counted as fights end. LOG_TYPE is the client's PlayLogType number.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class PlayLogs
	{
		public const int ArcadeLoseCount = 1;
		public const int ArcadeWinCount = 2;
		public const int ArcadeWinHighLevelNpc = 3;
		public const int ChallengerLoseMatchTypeCount = 7;
		public const int ChallengerMatchWinStreakCount = 8;
		public const int ChallengerWinMatchTypeCount = 9;
		public const int GoldAcquireCount = 45;
		public const int PartTimeWorkCount = 52;

		public static JsonArray List(Member member)
		{
			return Json.List(member.Data, "PLAY_LOG_LIST");
		}

		private static JsonObject Counter(Member member, int type, long subType)
		{
			foreach (JsonObject log in Json.Objects(PlayLogs.List(member)))
			{
				if (Json.Int(log, "LOG_TYPE") == type && Json.Long(log, "SUB_TYPE") == subType)
				{
					return log;
				}
			}
			JsonObject counter = Json.NewObject();
			counter["LOG_TYPE"] = type;
			counter["SUB_TYPE"] = subType;
			counter["LOG_VALUE"] = 0;
			PlayLogs.List(member).Add(counter);
			return counter;
		}

		public static void Add(Member member, int type, long subType, long value)
		{
			if (value == 0)
			{
				return;
			}
			JsonObject counter = PlayLogs.Counter(member, type, subType);
			counter["LOG_VALUE"] = Json.Long(counter, "LOG_VALUE") + value;
			MissionService.CountToday(member, type, value);
		}

		/// <summary>
		/// A counter that holds a best value (a streak): raised to the value, never lowered.
		/// </summary>
		public static void Raise(Member member, int type, long subType, long value)
		{
			JsonObject counter = PlayLogs.Counter(member, type, subType);
			if (Json.Long(counter, "LOG_VALUE") < value)
			{
				counter["LOG_VALUE"] = value;
			}
		}
	}
}
