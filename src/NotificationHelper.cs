/*
 * Wraps the MaldivesNotification singleton for push settings and scheduled local alarms. A master
 * switch (EVENT_ALL) and a night switch gate everything. The per-type setter routes EVENT_ALL back
 * to the master setter, and toggling one of six local types also activates or deactivates its
 * local notification. The Register helpers look up localized title and body text and pass them to
 * RegisterLocalNotification. That method drops the alarm unless both the type check and the time
 * check pass, then schedules it for the seconds left until fireTime.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Marlboro;
using Marlboro.Xml;
using Marlboro.Notification;
using MaldivesUnity;
using Marlboro.StringTable;
using UnityEngine.SocialPlatforms;
using Marlboro.GameCustomData;

/// <summary>
/// Maldive Api 에 대한 Helper
/// </summary>
public static class NotificationHelper
{
    public delegate void OnActionResult(MaldivesResult result);

    /// <summary>
    /// Prefers the social platform's local user name and falls back to the stored player name when
    /// that name is null or empty.
    /// </summary>
    private static string senderNickname
    {
        get
        {
            string nickname = Social.localUser.userName;
            if (!string.IsNullOrEmpty(nickname))
                return nickname;

            return MonoSingleton<PCDataManager>.instance.userName;
        }
    }
    public static bool allow
    {
        get { return MaldivesNotification.Instance.IsAllowedNotification(NotificationTypes.EVENT_ALL); }
    }
    public static bool allowNight
    {
        get { return MaldivesNotification.Instance.IsAllwedMidnightNotification(); }
    }

    public static string GetApplyTitleString(bool accept, bool night)
    {
        string platform = "Android";

        string pushType;
        if (night)
            pushType = "Night";
        else
            pushType = "Push";

        // With night true the key becomes "Common_Terms_Night_SubTitle_Android"; otherwise it is
        // the Push variant.
        string line = string.Format("Common_Terms_{0}_SubTitle_{1}", pushType, platform);
        return StringTable.Instance.GetItem(line);
    }
    public static string GetApplyDescString(bool accept, bool night)
    {
        string platform = "Android";

        string applyType;
        if (accept)
            applyType = "Accept";
        else
            applyType = "Reject";

        string pushType;
        if (night)
            pushType = "Night";
        else
            pushType = "Push";

        // For accept true and night false the key is "Popup_Options_PushAccept_Desc_Android", and
        // today's date, formatted as yyyy.MM.dd, fills its placeholder.
        string line = string.Format("Popup_Options_{0}{1}_Desc_{2}", pushType, applyType, platform);
        string date = DateTime.Now.ToString("yyyy.MM.dd");
        return StringTable.Instance.Format(line, date);
    }


    public static void Allow(bool allow)
    {
        MaldivesNotification.Instance.AllowNotification(NotificationTypes.EVENT_ALL, allow);
    }
    public static void AllowNight(bool allow)
    {
        MaldivesNotification.Instance.MidnightAllowNotification(allow);
    }
    public static void Allow(NotificationTypes type, bool allow)
    {
        // EVENT_ALL goes to Allow(bool), which never touches local alarms. Other types update the
        // stored setting first and then the matching local alarm.
        if (type == NotificationTypes.EVENT_ALL)
        {
            Allow(allow);
            return;
        }

        MaldivesNotification.Instance.AllowNotification(type, allow);

        SetActiveLocalNotification(type, allow);
    }
    static void SetActiveLocalNotification(NotificationTypes type, bool active)
    {
        // Only the six LOCAL_ types listed have schedulable alarms; any other type matches no case
        // and changes nothing locally.
        switch (type)
        {
            case NotificationTypes.LOCAL_SKILL_TRAINING:
            case NotificationTypes.LOCAL_SUPER_PROTECT_END:
            case NotificationTypes.LOCAL_BOX_OPENING_FULL:
            case NotificationTypes.LOCAL_BOX_TIME_OPEN:
            case NotificationTypes.LOCAL_ENERGY_FULL:
            case NotificationTypes.LOCAL_WORKSHOP_PRODUCTION_END:
                {
                    if (active)
                    {
                        MaldivesNotification.Instance.ActiveLocalNotification(type);
                    }
                    else
                    {
                        MaldivesNotification.Instance.UnactiveLocalNotification(type);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 유저의 설정을 체크
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool GetAllow(NotificationTypes type)
    {
        return MaldivesNotification.Instance.IsAllowedNotification(type);
    }

    /// <summary>
    /// 유저의 설정을 통해 현재 메세지 받을수 있는지 체크
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool CheckAllow(NotificationTypes type)
    {
        // A type counts as enabled only when the master switch is on as well as its own setting.
        return allow && GetAllow(type);
    }

    /// <summary>
    /// When push and night alarms are both allowed, any time passes, even a past one. Otherwise
    /// times at or before now are rejected, and future times pass only if GameCustomTable does not
    /// count them as midnight time.
    /// </summary>
    public static bool CheckAllow(DateTime fireTime)
    {
        if (allow && allowNight)
            return true;

        if (fireTime <= DateTime.Now)
            return false;

        return !GameCustomTable.Instance.isMidnightTime(fireTime);
    }

    /// <summary>
    /// Reads another member's notification settings from friend data; a missing set and a missing
    /// entry for the type both count as not allowed.
    /// </summary>
    public static bool IsAllowedNotification(long memberIdx, NotificationTypes type)
    {
        Dictionary<NotificationTypes, NotificationItem> notificationSet = MaldivesFriend.GetNotifications(memberIdx);
        if (notificationSet == null)
            return false;

        if (!notificationSet.ContainsKey(type))
            return false;

        return notificationSet[type].isAllow;
    }

    /// <summary>
    /// 스킬 트레이닝 완료 알림
    /// </summary>
    /// <param name="fireTime"></param>
    public static void RegisterSkillTrainingAlarm(DateTime fireTime)
    {
        string title = StringTable.Instance.GetItem("Push_SkillTrainingEnd_Title");
        string desc = StringTable.Instance.GetItem("Push_SkillTrainingEnd");

        RegisterLocalNotification(NotificationTypes.LOCAL_SKILL_TRAINING, title, desc, fireTime);
    }
    /// <summary>
    /// 상자 오픈가능 알림
    /// </summary>
    /// <param name="fireTime"></param>
    public static void RegisterTimeboxOpenAlarm(DateTime fireTime)
    {
        string title = StringTable.Instance.GetItem("Push_BoxOpenAvailable_Title");
        string desc = StringTable.Instance.GetItem("Push_BoxOpenAvailable");

        RegisterLocalNotification(NotificationTypes.LOCAL_BOX_TIME_OPEN, title, desc, fireTime);
    }
    /// <summary>
    /// 슈퍼 프로텍트 알림
    /// </summary>
    /// <param name="fireTime"></param>
    public static void RegisterSuperProtectAlarm(DateTime fireTime)
    {
        string title = StringTable.Instance.GetItem("Push_ShieldExpired_Title");
        string desc = StringTable.Instance.GetItem("Push_ShieldExpired");

        RegisterLocalNotification(NotificationTypes.LOCAL_SUPER_PROTECT_END, title, desc, fireTime);
    }

    public static void UnregisterAll()
    {
        // Walks every NotificationTypes value, including EVENT_ALL and non-local types, and asks
        // the library to unregister each one.
        int count = EnumUtil<NotificationTypes>.Instance.EnumCount;
        for (int index = 0; index < count; index++)
        {
            MaldivesNotification.Instance.UnregisterLocalNotification(EnumUtil<NotificationTypes>.Instance.EnumValues[index]);

        }
    }

    static void RegisterLocalNotification(NotificationTypes type, string title, string desc, DateTime fireTime)
    {
        if (!CheckAllow(type))
            return;

        if (!CheckAllow(fireTime))
            return;

        // The span can be negative only when both switches are on and fireTime is past. The cast
        // below truncates, so 90.7 seconds schedules at 90.
        TimeSpan time = fireTime - DateTime.Now;

        // The type's existing alarm is unregistered before the new one is added, so a repeated
        // call reschedules that type.
        MaldivesUnity.MaldivesNotification.Instance.UnregisterLocalNotification(type);
        MaldivesUnity.MaldivesNotification.Instance.RegisterLocalNotification(type, title, desc, (int)time.TotalSeconds);
    }
}
