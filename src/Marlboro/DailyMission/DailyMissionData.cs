using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.Achievement;

namespace Marlboro.DailyMission
{
	// The daily missions of a day of the week: <Data ID="1" Day="1" Missions="4001,4002,4003"/> (Day: 0
	// Sunday ... 6 Saturday, -1 every day without a row of its own); the missions are achievements.
	public class DailyMissionData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int ID;

		[XmlAttribute("Day")] public int Day = -1;
		[XmlAttribute("Missions")] public string missions;

		[XmlIgnore]
		public List<int> MissionIds
		{
			get
			{
				List<int> ids = new List<int>();
				foreach (string part in XmlUtil.Split(missions))
				{
					int id;
					if (int.TryParse(part, out id))
					{
						ids.Add(id);
					}
				}
				return ids;
			}
		}

		// The day's missions with the progress the status knows (none for the others).
		public List<RepeatAchievementStatus> MakeMissionList(DailyMissionStatus status)
		{
			List<RepeatAchievementStatus> list = new List<RepeatAchievementStatus>();
			foreach (int id in MissionIds)
			{
				RepeatAchievementStatus known = status != null ? status.Find(id) : null;
				if (known == null)
				{
					known = new RepeatAchievementStatus();
					known.AchievementID = id;
				}
				list.Add(known);
			}
			return list;
		}
	}
}
