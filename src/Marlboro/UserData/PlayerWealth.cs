using MaldivesUnity.LitJson;

namespace Marlboro.UserData
{
	// The player's skill points and S coins (WEALTH_DATA).
	public class PlayerWealth
	{
		[JsonAttrib(Name = "SKILL_POINT")]
		public int Skill_point;

		[JsonAttrib(Name = "S_COIN")]
		public int SCoin;
	}
}
