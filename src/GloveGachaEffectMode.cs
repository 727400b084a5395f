/*
 * Glove gacha effect mode that hides both boxers and applies its camera on entry. The static
 * fields carry the purchase, discount, rewards and bonus shown by the effect, and are shared
 * across instances.
 */
using UnityEngine;
using System.Collections.Generic;
using Marlboro.Gacha;
using Marlboro.Rewards;

public class GloveGachaEffectMode : GameMode
{
    public static GachaPriceItem PurchaseItem;
    public static GachaPriceItem DiscountItem;
    public static List<GameItemReward> RewardItemList;
    public static GachaItemSaleInfo RewardBonusItem;

    public GloveGachaEffectMode()
        : base(GameType.GloveGachaEffectMode)
    { }

    public override bool isShowEnemy
    {
        get { return false; }
    }

    public override bool isShowPlayer
    {
        get { return false; }
    }

    public override void OnEnterMode()
    {
        base.OnEnterMode();

        Initialization();
    }

    /// <summary>
    /// Cancels any pending Invoke of PlayAnimation and despawns every effect object before the base
    /// stops the wait motions, so nothing from the effect outlives the mode.
    /// </summary>
    public override void OnLeaveMode()
    {
        CancelInvoke("PlayAnimation");
        EffectObject.DespawnAll();
        base.OnLeaveMode();
    }
}
