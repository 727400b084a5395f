/*
 * Shows a clan notification sprite while the clan has a daily, donation or season reward waiting.
 * Every live icon registers itself in a shared static list in Awake and removes itself in
 * OnDestroy. One static Refresh call therefore updates all icons at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIClanNotificationIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite;

    void Awake()
    {
        // The sprite is hidden first; Refresh turns it on only if reward info says a reward is
        // pending.
        sprite = GetComponent<UISprite>();
        sprite.enabled = false;
        list.Add(this);
        Refresh();
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    public static void Refresh()
    {
        ClanManager clanManager = MonoSingleton<ClanManager>.instance;
        Marlboro.Clan.ClanRewardInfo rewardInfo = clanManager.clanRewardInfo;

        foreach (UIClanNotificationIcon icon in list)
        {
            // Icons are left unchanged while reward info is null.
            if (clanManager != null && rewardInfo != null && icon.sprite != null)
            {
                icon.sprite.enabled =
                    (rewardInfo.HasDailyReward || rewardInfo.HasDonationReward || rewardInfo.HasSeasonReward) ? true
                        : false;
            }
        }
    }

    /// <summary>
    /// Registry of the icons that currently exist, shared by all instances and walked by Refresh.
    /// </summary>
    static private List<UIClanNotificationIcon> list = new List<UIClanNotificationIcon>();
}
