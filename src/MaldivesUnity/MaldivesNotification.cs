using System;
using System.Collections.Generic;

using UnityEngine;

using Marlboro.Notification;

namespace MaldivesUnity
{
	/// <summary>
	/// The device's notifications: which kinds the player allows (kept in PlayerPrefs; night pushes apart),
	/// the local alarms the game schedules, and the listeners told when an alarm has gone off. A local alarm
	/// of a kind switched off (UnactiveLocalNotification) stays scheduled but doesn't go off.
	/// </summary>
	public class MaldivesNotification : MaldivesBase<MaldivesNotification>
	{
		public class LocalNotification
		{
			public NotificationTypes type;
			public string title;
			public string message;
			public DateTime fireTime;
		}

		private const string AllowKey = "MaldivesNotification/Allow/";
		private const string MidnightKey = "MaldivesNotification/Midnight";
		private const string ActiveKey = "MaldivesNotification/Active/";
		private const string DeviceIdKey = "MaldivesNotification/DeviceId";

		private readonly Dictionary<NotificationTypes, LocalNotification> scheduled = new Dictionary<NotificationTypes, LocalNotification>();
		private readonly List<object> listeners = new List<object>();

		public string mergedTitle { get; private set; }

		public string mergedMessage { get; private set; }

		/// <summary>
		/// This device's id for pushes, made once and kept.
		/// </summary>
		public string NotificationDeviceID
		{
			get
			{
				string id = PlayerPrefs.GetString(MaldivesNotification.DeviceIdKey, string.Empty);
				if (string.IsNullOrEmpty(id))
				{
					id = Guid.NewGuid().ToString("N");
					PlayerPrefs.SetString(MaldivesNotification.DeviceIdKey, id);
					PlayerPrefs.Save();
				}
				return id;
			}
		}

		/// <summary>
		/// Every kind is allowed until the player refuses it.
		/// </summary>
		public bool IsAllowedNotification(NotificationTypes type)
		{
			return PlayerPrefs.GetInt(MaldivesNotification.AllowKey + (int)type, 1) != 0;
		}

		public void AllowNotification(NotificationTypes type, bool allow)
		{
			PlayerPrefs.SetInt(MaldivesNotification.AllowKey + (int)type, allow ? 1 : 0);
			PlayerPrefs.Save();
		}

		public bool IsAllwedMidnightNotification()
		{
			return PlayerPrefs.GetInt(MaldivesNotification.MidnightKey, 0) != 0;
		}

		public void MidnightAllowNotification(bool allow)
		{
			PlayerPrefs.SetInt(MaldivesNotification.MidnightKey, allow ? 1 : 0);
			PlayerPrefs.Save();
		}

		public bool IsActiveLocalNotification(NotificationTypes type)
		{
			return PlayerPrefs.GetInt(MaldivesNotification.ActiveKey + (int)type, 1) != 0;
		}

		public void ActiveLocalNotification(NotificationTypes type)
		{
			PlayerPrefs.SetInt(MaldivesNotification.ActiveKey + (int)type, 1);
			PlayerPrefs.Save();
		}

		public void UnactiveLocalNotification(NotificationTypes type)
		{
			PlayerPrefs.SetInt(MaldivesNotification.ActiveKey + (int)type, 0);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Schedules the kind's alarm in so many seconds (one alarm per kind).
		/// </summary>
		public void RegisterLocalNotification(NotificationTypes type, string title, string message, int seconds)
		{
			LocalNotification notification = new LocalNotification();
			notification.type = type;
			notification.title = title;
			notification.message = message;
			notification.fireTime = DateTime.Now.AddSeconds(Math.Max(0, seconds));
			this.scheduled[type] = notification;
		}

		public void UnregisterLocalNotification(NotificationTypes type)
		{
			this.scheduled.Remove(type);
		}

		/// <summary>
		/// The title and text the device shows for several alarms at once.
		/// </summary>
		public void RegisterMergedNotificationStyle(string title, string message)
		{
			this.mergedTitle = title;
			this.mergedMessage = message;
		}

		/// <summary>
		/// The listener's OnLocalNotification(LocalNotification) is called for each alarm that goes off.
		/// </summary>
		public void AddListener(object listener)
		{
			if (listener != null && !this.listeners.Contains(listener))
			{
				this.listeners.Add(listener);
			}
		}

		public void RemoveListener(object listener)
		{
			this.listeners.Remove(listener);
		}

		/// <summary>
		/// Sets off the alarms whose time has come: each leaves the schedule and, when its kind is allowed
		/// and active, is handed to the listeners. Returns the alarms handed on.
		/// </summary>
		public List<LocalNotification> FireDue(DateTime now)
		{
			List<LocalNotification> fired = new List<LocalNotification>();
			foreach (LocalNotification notification in new List<LocalNotification>(this.scheduled.Values))
			{
				if (notification.fireTime > now)
				{
					continue;
				}
				this.scheduled.Remove(notification.type);
				if (!this.IsAllowedNotification(NotificationTypes.EVENT_ALL) || !this.IsActiveLocalNotification(notification.type))
				{
					continue;
				}
				fired.Add(notification);
				foreach (object listener in this.listeners.ToArray())
				{
					Component component = listener as Component;
					if (component != null)
					{
						component.SendMessage("OnLocalNotification", notification, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			return fired;
		}
	}
}
