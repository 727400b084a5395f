/*
 * Extension methods that switch the boxer UI between the HP display and the super armor display
 * and toggle the rage and warning effects; each returns at once when the UI set is null.
 */
using UnityEngine;

public static class RoundPanelExtension
{
    public static readonly string HpGaugeSpriteName = "Gauge_PureBase";
    public static readonly string SuperArmorGaugeSpriteName = "Gauge_Shield_main";

    public static void SetActiveSuperArmor(this UIRoundPanel.BoxerUiSet targetUI, bool active)
    {
        if (targetUI == null)
            return;

        targetUI.superArmor.SetActive(active);
        targetUI.superArmorDecreaseFX.SetActive(active);
        targetUI.sliderDP.gameObject.SetActive(!active);
        targetUI.hpLabel.gameObject.SetActive(!active);

        // The first call only records the state. After that, each call with active false plays the
        // armor break effect at superArmorEffectPos, whatever the stored flag holds.
        if (!targetUI.SuperArmorFlag.HasValue)
            targetUI.SuperArmorFlag = active;
        else
        {
            if (!active)
            {
                var createdFx = EffectObject.Create(targetUI.superArmorEffectPos, "UiFx_SuperArmorBreak_00", PoolExtension.PoolName.RoundEffect);
                if (createdFx != null)
                    createdFx.Play();
            }
        }
    }

    public static void SetActiveRageEffect(this UIRoundPanel.BoxerUiSet targetUI, bool active)
    {
        if (targetUI == null)
            return;

        // The in-effect is set only while the color effect is inactive in the hierarchy, so it
        // plays at the start and is not switched while the color effect is already showing.
        if(!targetUI.rageGaugeColorEffect.activeInHierarchy)
            targetUI.rageGageInEffect.SetActive(active);
        targetUI.rageGaugeColorEffect.SetActive(active);
    }

    public static void SetActiveWarnffect(this UIRoundPanel.BoxerUiSet targetUI, bool active)
    {
        if (targetUI == null)
            return;

        targetUI.warnGlowEffect.SetActive(active);
    }
}
