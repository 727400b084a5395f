using MaldivesUnity.LitJson;

namespace Marlboro.Level
{
	// A player level (LEVEL_TABLE): the experience it takes to pass it.
	public class LevelData
	{
		[JsonAttrib(Name = "LEVEL")]
		public short level;

		[JsonAttrib(Name = "REQUIRE_EXP")]
		public long requireExp;
	}
}
