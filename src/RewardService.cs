/*
 * Applies server-granted rewards to local client state. ApplyReward accepts either one reward or a
 * list, skips null items, and sends each reward to Apply, which looks up a handler by the reward's
 * TYPE string. There are three handlers: one adds to the player's SCoin, one registers a coach,
 * and one adds the item to the inventory. A reward whose TYPE has no handler is silently ignored.
 */
using MaldivesUnity;
using Marlboro.Rewards;
using Marlboro.GameItem;
using System;
using System.Collections.Generic;

public class RewardService
{
    private delegate void ApplyFunc(GameItemReward reward);
    /// <summary>
    /// Dispatch table from reward TYPE to handler; only these three keys have any effect.
    /// </summary>
    private static Dictionary<string, ApplyFunc> applyFuncs = new Dictionary<string, ApplyFunc>()
    {
        { "B", ApplySCoin },
        { "H", ApplyCoach },
        { "I", ApplyGameItem },
    };

    public static void ApplyReward(List<GameItemReward> rewards)
    {
        // Null or empty lists are a no-op.
        if (rewards == null || rewards.Count == 0)
            return;

        foreach (GameItemReward reward in rewards)
        {
            if (reward == null)
                continue;

            Apply(reward);
        }
    }

    public static void ApplyReward(GameItemReward reward)
    {
        if (reward == null)
            return;

        Apply(reward);
    }

    private static void ApplySCoin(GameItemReward reward)
    {
        // VALUE is added as-is, so a negative value lowers SCoin.
        int val = reward.VALUE;
        MonoSingleton<PCDataManager>.instance.SCoin += val;
    }

    private static void ApplyCoach(GameItemReward reward)
    {
        // The coach list is reloaded after the new coach is set, so it includes that coach.
        MonoSingleton<TrainingManager>.instance.SetNewCoach(reward.ID);
        MonoSingleton<TrainingManager>.instance.LoadCoachList();
    }

    private static void ApplyGameItem(GameItemReward reward)
    {
        //게임 아이템 테이블에서 아이템 정보를 가지고 옴.
        GameItemData gameItemData = GameItemTable.Instance.GetItemData(reward.ID);
        // The table entry decides the path: gear becomes a new level-1 GearItem carrying its
        // options, and anything else is merged into the inventory as a stackable item.
        if (gameItemData is GearItemData)
        {
            MaldivesInventory Inventory = MaldivesInventory.Instance;
            GearItem gear = new GearItem();
            gear.id = reward.ID;
            gear.sn = reward.InventorySN;
            gear.level = 1;
            gear.MainOption_ID = reward.MainOption_ID;
            gear.Option1_ID = reward.Option1_ID;
            gear.Option1_LvIdx = reward.Option1_LvIdx;
            gear.Option2_ID = reward.Option2_ID;
            gear.Option2_LvIdx = reward.Option2_LvIdx;
            gear.Option3_ID = reward.Option3_ID;
            gear.Option3_LvIdx = reward.Option3_LvIdx;
            gear.Option4_ID = reward.Option4_ID;
            gear.Option4_LvIdx = reward.Option4_LvIdx;

            Inventory.Add(gear);
            // Flags the glove list for rebuilding, and the achievement hook then sees the new
            // gear.
            MonoSingleton<GameItemManager>.instance.needRefreshGloves = true;

            AchievementManager.OnRefreshItem();
        }
        else
        {
            MaldivesInventory Inventory = MaldivesInventory.Instance;
            InventoryItem item = new InventoryItem();
            item.id = reward.ID;
            item.sn = reward.InventorySN;
            item.ItemValue = reward.VALUE;
            item.PurchasedDateTime = reward.PurchaseTime;
            // Positive UseAllowedTime ticks give an expiry of PurchaseTime plus that span, for
            // example a one-day span expires one day after purchase; zero or negative ticks give
            // DateTime.MaxValue.
            item.ExpireDateTime = reward.UseAllowedTime.Ticks > 0
                ? reward.PurchaseTime + reward.UseAllowedTime
                : DateTime.MaxValue;
            Inventory.IncreaseInventoryItem(item);
        }

        return;
    }

    private static void Apply(GameItemReward reward)
    {
        
        if (reward == null)
            return;

        ApplyFunc func = null;

        // A TYPE missing from the table leaves func null, so the reward is ignored; a null TYPE
        // makes Dictionary.TryGetValue throw ArgumentNullException.
        applyFuncs.TryGetValue(reward.TYPE, out func);

        if (func != null)
        {
            func(reward);
        }
    }
}
