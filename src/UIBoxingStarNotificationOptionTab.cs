/*
 * Binds the notification toggles to NotificationHelper. On entry it removes the night row when the
 * domestic check is false, maps each toggle to its notification type and mirrors the stored
 * permissions into the toggles. Change callbacks are armed one fixed update later. The master
 * toggle cascades its value to every type toggle and to the night toggle, writing each through
 * Apply. Individual toggles are written only while the master is on, and are snapped back to off
 * otherwise.
 */
using Marlboro.Notification;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIBoxingStarNotificationOptionTab : UITabActivity
{
    [SerializeField]
    protected UIToggle toggleNotification;

    [SerializeField]
    protected UIToggle toggleSkillTraining;

    [SerializeField]
    protected UIToggle toggleDefenceResult;

    [SerializeField]
    protected UIToggle toggleSpecialBox;

    [SerializeField]
    protected UIToggle toggleChampionLeagueShield;

    [SerializeField]
    protected UIToggle toggleNightNotification;
    [SerializeField]
    protected GameObject nightNotificationObj;

    /// <summary>
    /// Rebuilt on every entry. The master maps to ALL; the night toggle is kept out so that Apply
    /// handles it separately.
    /// </summary>
    private Dictionary<UIToggle, NotificationTypes> toggles;

    private bool isInitialized;
    /// <summary>
    /// Mirrors the master toggle and decides whether individual toggles may be stored.
    /// </summary>
    private bool isNotificationEnabled = true;

    /// <summary>
    /// With the master permission off, every mapped toggle shows off regardless of its own stored
    /// flag.
    /// </summary>
    private void UpdateToggles(bool all = true)
    {
        isNotificationEnabled = NotificationHelper.allow;
        toggleNotification.value = isNotificationEnabled;

        if (all)
        {
            foreach (var pair in toggles)
            {
                pair.Key.value = isNotificationEnabled ? NotificationHelper.GetAllow(toggles[pair.Key]) : false;
            }
        }

        if (nightNotificationObj != null)
        {
            toggleNightNotification.value = (isNotificationEnabled && NotificationHelper.allowNight);
        }
    }

    public override void OnEnterPanel()
    {
        // Once the row is destroyed, nightNotificationObj is null and every night branch below is
        // skipped.
        if (nightNotificationObj != null && !MaldivesNative.IsDomestic())
        {
            GameObjectUtils.SafeDestroy(nightNotificationObj);
            nightNotificationObj = null;
        }

        toggles = new Dictionary<UIToggle, NotificationTypes>();
        toggles[toggleNotification] = NotificationTypes.ALL;
        toggles[toggleSkillTraining] = NotificationTypes.TRAINING_DONE;
        toggles[toggleDefenceResult] = NotificationTypes.BALANCE_RESULT;
        toggles[toggleSpecialBox] = NotificationTypes.SPECIAL_BOX;
        toggles[toggleChampionLeagueShield] = NotificationTypes.CHAMPION_LEAGUE_SHIELD;

        UpdateToggles();
        StartCoroutine(DelayedInitialize());
    }

    IEnumerator DelayedInitialize()
    {
        // 바로 호출하면 UI가 반영되기전에 이벤트리스너가 호출되므로 딜레이를 준다.
        yield return new WaitForFixedUpdate();
        isInitialized = true;
    }

    /// <summary>
    /// The night toggle writes the night flag and any other toggle writes its mapped type. An
    /// unmapped toggle is ignored.
    /// </summary>
    private void Apply(UIToggle toggle)
    {
        if (toggle == toggleNightNotification)
        {
            NotificationHelper.AllowNight(toggle.value);
        }
        else
        {
            NotificationTypes type = NotificationTypes.NONE;
            if (!toggles.TryGetValue(toggle, out type))
                return;

            NotificationHelper.Allow(type, toggle.value);
        }
    }

    public void OnNotificationChanged()
    {
        if (!isInitialized)
            return;

        isNotificationEnabled = toggleNotification.value;

        Apply(toggleNotification);

        if (nightNotificationObj != null)
        {
            // The night toggle follows the master only while its row exists.
            toggleNightNotification.value = isNotificationEnabled;
            Apply(toggleNightNotification);
        }

        foreach (var pair in toggles)
        {
            // ALL is skipped because Apply(toggleNotification) above has already written it.
            if (pair.Value == NotificationTypes.ALL)
                continue;

            pair.Key.value = isNotificationEnabled;
            Apply(pair.Key);
        }
    }

    public void OnSkillTrainingChanged()
    {
        if (!isInitialized)
            return;

        // With the master off, a toggle switched on by the user is forced back to false instead of
        // being stored.
        if (isNotificationEnabled)
        {
            Apply(toggleSkillTraining);
        }
        else
        {
            toggleSkillTraining.value = false;
        }
    }

    public void OnDefenceResultChanged()
    {
        if (!isInitialized)
            return;

        if (isNotificationEnabled)
        {
            Apply(toggleDefenceResult);
        }
        else
        {
            toggleDefenceResult.value = false;
        }
    }

    public void OnSpecialBoxChanged()
    {
        if (!isInitialized)
            return;

        if (isNotificationEnabled)
        {
            Apply(toggleSpecialBox);
        }
        else
        {
            toggleSpecialBox.value = false;
        }
    }

    public void OnChampionLeagueShieldChanged()
    {
        if (!isInitialized)
            return;

        if (isNotificationEnabled)
        {
            Apply(toggleChampionLeagueShield);
        }
        else
        {
            toggleChampionLeagueShield.value = false;
        }
    }

    public void OnNightNotificationChanged()
    {
        if (!isInitialized)
            return;

        if (isNotificationEnabled)
        {
            Apply(toggleNightNotification);
        }
        else
        {
            toggleNightNotification.value = false;
        }
    }
    
    public override void OnLeavePanel() { }

    public override void OnClose() { }
}
