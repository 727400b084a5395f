/*
 * The lobby's timed events and the expiry checks of timers the server sets.
 * Game data (Intent): IN_GAME_EVENT_LIST [InGameEventInfo: EventIdx, EventDesc (string id), EventImageUrl,
 *   StartTime, EndTime (UTC), DailyStartMinute, DailyEndMinute (minutes of the UTC day; equal = all day),
 *   isShow]. No request of its own.
 */
using System;
using System.Collections.Generic;

using Marlboro.Event;

namespace MaldivesUnity.Util
{
	public class MaldivesEvent : MaldivesBase<MaldivesEvent>
	{
		private List<InGameEventInfo> events = new List<InGameEventInfo>();

		public override void Init(Intent it)
		{
			this.events = MaldivesEvent.FromIntent<List<InGameEventInfo>>(it, "IN_GAME_EVENT_LIST") ?? new List<InGameEventInfo>();
			this.events.RemoveAll(info => info == null);
			this.events.Sort((a, b) =>
			{
				int order = a.StartTime.CompareTo(b.StartTime);
				return (order != 0) ? order : a.EventIdx.CompareTo(b.EventIdx);
			});
			base.Init(it);
		}

		/// <summary>
		/// The events that haven't ended, the soonest started first.
		/// </summary>
		public List<InGameEventInfo> GetEventList()
		{
			this.events.RemoveAll(info => !info.CheckValid());
			return this.events;
		}

		/// <summary>
		/// A time the server set (UTC) has passed, by the server's clock.
		/// </summary>
		public bool IsExpired(DateTime utcTime)
		{
			return CommonUtil.IsExpired(utcTime);
		}
	}
}
