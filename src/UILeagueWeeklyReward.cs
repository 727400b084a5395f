/*
 * Shows a reward list through one icon, spawned lazily from the prefab under spawnTarget and
 * reused on later calls. If spawning fails, the call returns and the next call retries.
 */
using Marlboro.Rewards;
using System.Collections.Generic;
using UnityEngine;

public class UILeagueWeeklyReward : MonoBehaviour
{
    [SerializeField]
    private Transform spawnTarget = null;

    [SerializeField]
    private GameObject spawnPrefab = null;

    private UICommonRewardIcon rewardItem;

    public void Set(List<RewardItem> rewards)
    {
        if (rewardItem == null)
        {
            rewardItem = spawnTarget.AttatchObject<UICommonRewardIcon>(spawnPrefab);
           if (rewardItem == null)
            {
                return;
            }
        }

        rewardItem.Init(rewards);
    }
}
