using MaldivesUnity.LitJson;

namespace Marlboro.Level
{
	// A player level (LEVEL_TABLE): the experience it takes to pass it and the stamina (AP) it charges up to.
	public class LevelData
	{
		[JsonAttrib(Name = "LEVEL")]
		public short level;

		[JsonAttrib(Name = "REQUIRE_EXP")]
		public long requireExp;

		[JsonAttrib(Name = "MAX_AP")]
		public long maxAp;
	}
}
