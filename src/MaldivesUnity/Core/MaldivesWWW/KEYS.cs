/*
 * Holds only string constants, with no state or logic; the nesting groups keys by direction (REQ
 * for request packets, RESPONSE_* for answers) and by service, so callers spell a key as
 * KEYS.REQ.REQUEST_SKILL.SLOT_IDX.
 */
namespace MaldivesUnity.Core.MaldivesWWW
{
	/// <summary>
	/// The JSON keys of request packets (REQ) and answers (RESPONSE_*) that the services name through
	/// constants; each key is its own name.
	/// </summary>
	public static class KEYS
	{
		public static class REQ
		{
			public static class REQUEST_MATCH
			{
				/// <summary>
				/// Being const, each value is copied into the code that uses it at build time, so
				/// changing one here takes effect only where that code is rebuilt.
				/// </summary>
				public const string MATCH_ANALYTICS = "MATCH_ANALYTICS";
				public const string NPC_MEMBER_IDX = "NPC_MEMBER_IDX";
			}
			public static class REQUEST_SKILL
			{
				public const string ABILITY_1_INCREASE_VALUE = "ABILITY_1_INCREASE_VALUE";
				public const string ABILITY_2_INCREASE_VALUE = "ABILITY_2_INCREASE_VALUE";
				public const string ABILITY_3_INCREASE_VALUE = "ABILITY_3_INCREASE_VALUE";
				public const string ABILITY_ID_1 = "ABILITY_ID_1";
				public const string ABILITY_ID_2 = "ABILITY_ID_2";
				public const string ABILITY_ID_3 = "ABILITY_ID_3";
				public const string SKILL_CATEGORY = "SKILL_CATEGORY";
				public const string SKILL_ID = "SKILL_ID";
				public const string SLOT_IDX = "SLOT_IDX";
			}
		}
		public static class RESPONSE_COMMON
		{
			/// <summary>
			/// Lookups through these keys are case-sensitive: JsonData's string indexer throws
			/// KeyNotFoundException for a key the answer lacks.
			/// </summary>
			public const string USER_DATA = "USER_DATA";
		}
		public static class RESPONSE_MATCH
		{
			public const string CHANGE_WEEKIDX = "CHANGE_WEEKIDX";
			public const string ENEMY_LOG_DATA = "ENEMY_LOG_DATA";
			public const string ENEMY_USER_DATA = "ENEMY_USER_DATA";
			public const string LAST_SOCIAL_MATCH_DATE = "LAST_SOCIAL_MATCH_DATE";
			public const string MATCH_RESULT = "MATCH_RESULT";
			public const string PICKED_NPC_DATA = "PICKED_NPC_DATA";
			public const string PLAY_LOG_LIST = "PLAY_LOG_LIST";
		}
		public static class RESPONSE_SKILL
		{
			public const string SKILL_DATA = "SKILL_DATA";
			public const string SKILL_PURCHASED_DATA = "SKILL_PURCHASED_DATA";
			public const string SKILL_SLOT_DATA = "SKILL_SLOT_DATA";
			public const string SLOT_DATA = "SLOT_DATA";
			public const string WEALTH_DATA = "WEALTH_DATA";
		}
	}
}
