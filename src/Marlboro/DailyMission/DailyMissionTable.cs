using System;
using MaldivesUnity.Util;
using Marlboro.GameCustomData;

namespace Marlboro.DailyMission
{
	// The daily missions by day of the week. A game day starts at the daily reset time (UTC).
	public class DailyMissionTable : Marlboro.Xml.BaseTable<int, DailyMissionData, DailyMissionContainer, DailyMissionTable>
	{
		// The missions of today's game day: its own row, else the every-day row; one with no missions when
		// the table has neither.
		public DailyMissionData GetTodayMission()
		{
			DateTime gameDay = CommonUtil.UTCNow - GameCustomTable.Instance.GetDataResetTerm();
			int day = (int)gameDay.DayOfWeek;
			DailyMissionData today = FindOne(data => data.Day == day) ?? FindOne(data => data.Day < 0);
			if (today == null)
			{
				today = new DailyMissionData();
			}
			return today;
		}
	}
}
