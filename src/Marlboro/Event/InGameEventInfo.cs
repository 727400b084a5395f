using System;

using MaldivesUnity.Util;

namespace Marlboro.Event
{
	/// <summary>
	/// A timed in-game event of the lobby's event popup (game data IN_GAME_EVENT_LIST): its badge and text,
	/// the days it runs (StartTime to EndTime, UTC) and, within them, the hours of each day it is on
	/// (DailyStartMinute to DailyEndMinute, minutes of the UTC day; equal minutes mean all day, an end
	/// before the start a window over midnight).
	/// </summary>
	public class InGameEventInfo
	{
		public int EventIdx;
		public string EventDesc;
		public string EventImageUrl;
		public DateTime StartTime;
		public DateTime EndTime;
		public int DailyStartMinute;
		public int DailyEndMinute;
		public bool isShow;

		public bool isAllDay
		{
			get { return this.DailyStartMinute == this.DailyEndMinute; }
		}

		/// <summary>
		/// The event hasn't ended: it runs now or will.
		/// </summary>
		public bool CheckValid()
		{
			return !CommonUtil.IsExpired(this.EndTime);
		}

		/// <summary>
		/// The event is on now: within its days and, on the day, within its hours.
		/// </summary>
		public bool CheckActive()
		{
			DateTime now = CommonUtil.UTCNow;
			if (now < this.StartTime || !this.CheckValid())
			{
				return false;
			}
			return this.isAllDay || this.IsInDailyWindow(now);
		}

		/// <summary>
		/// When the event goes off next, from now: its end, or the end of today's hours where that is
		/// sooner. MinValue once it has ended.
		/// </summary>
		public DateTime GetActiveEndTime()
		{
			DateTime now = CommonUtil.UTCNow;
			if (!this.CheckValid())
			{
				return DateTime.MinValue;
			}
			if (this.isAllDay)
			{
				return this.EndTime;
			}
			DateTime dayStart = now.Date;
			DateTime closing = dayStart.AddMinutes(this.DailyEndMinute);
			if (closing <= now)
			{
				closing = closing.AddDays(1);
			}
			return (closing < this.EndTime) ? closing : this.EndTime;
		}

		private bool IsInDailyWindow(DateTime now)
		{
			int minute = (int)now.TimeOfDay.TotalMinutes;
			if (this.DailyStartMinute < this.DailyEndMinute)
			{
				return minute >= this.DailyStartMinute && minute < this.DailyEndMinute;
			}
			return minute >= this.DailyStartMinute || minute < this.DailyEndMinute;
		}
	}
}
