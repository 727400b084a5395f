using System;

using MaldivesUnity.Util;

namespace Marlboro.Event
{
	/// <summary>
	/// An event badge's countdown: the time until the event goes off (its end, or the end of its hours
	/// today), and whether it has.
	/// </summary>
	public static class MaldivesEventExtention
	{
		public static TimeSpan GetRemainTime(InGameEventInfo info)
		{
			if (info == null)
			{
				return TimeSpan.Zero;
			}
			DateTime end = info.GetActiveEndTime();
			if (end == DateTime.MinValue)
			{
				return TimeSpan.Zero;
			}
			TimeSpan remain = CommonUtil.GetRemainTime(end);
			return (remain > TimeSpan.Zero) ? remain : TimeSpan.Zero;
		}

		/// <summary>
		/// The event is off now (ended, or outside its hours).
		/// </summary>
		public static bool IsExpired(InGameEventInfo info)
		{
			return info == null || !info.CheckActive();
		}
	}
}
