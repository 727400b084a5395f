using System;
using MaldivesUnity.Util;
using Marlboro.GameCustomData;
using Marlboro.Scheduler;

namespace Marlboro.MatchRound
{
	// The league's weeks, from the game custom table's schedules: the week of the league (the Season
	// schedule's period), the start of the next league week and of the next clan ranking week, and the
	// device's day of the week.
	public static class GameCustomDataService
	{
		private static GameCustomTable Table
		{
			get { return GameCustomTable.Instance; }
		}

		public static int DeviceLocalDayOfWeek
		{
			get { return (int)DateTime.Now.DayOfWeek; }
		}

		// The league week now (1 the first); 0 before the league starts or without its schedule.
		public static short CurWeekIdx
		{
			get
			{
				int week;
				if (!Table.GetSchedule(CommonUtil.UTCNow, eScheduleType.Season, out week))
				{
					return 0;
				}
				return (short)week;
			}
		}

		public static DateTime NextWeekDateTime
		{
			get { return NextPeriod(eScheduleType.Season); }
		}

		public static DateTime NextClanWeekDateTime
		{
			get { return NextPeriod(eScheduleType.CLAN_RANKING); }
		}

		// The end of the schedule's period that holds now (now itself without the schedule).
		private static DateTime NextPeriod(eScheduleType type)
		{
			DateTime now = CommonUtil.UTCNow;
			long remain;
			if (!Table.GetScheduleRemainTime(now, type, out remain))
			{
				return now;
			}
			return now.AddSeconds(remain);
		}
	}
}
