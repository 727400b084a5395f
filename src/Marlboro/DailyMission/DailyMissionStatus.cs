using System.Collections.Generic;
using Marlboro.Achievement;
using MaldivesUnity.LitJson;

namespace Marlboro.DailyMission
{
	// The player's known progress on daily missions (an empty one: none known yet).
	public class DailyMissionStatus
	{
		[JsonAttrib(Name = "MISSION_LIST")]
		public List<RepeatAchievementStatus> statusList = new List<RepeatAchievementStatus>();

		public RepeatAchievementStatus Find(int achievementId)
		{
			return statusList.Find(status => status != null && status.AchievementID == achievementId);
		}
	}
}
