/*
 * Displays one reward as an icon, either as a plain reward with text and texture or as a game item
 * drawn by the gear, costume or material widget. Every Init overload first hides the duplicate
 * overlay and the costume dependency icon, then calls Set. Set routes by the reward's TYPE string
 * and, for items, by the category found in GameItemTable. toggleCommon records which presentation
 * is active. The GameItemReward overload also updates the sponsor premium effect and the new mark
 * after Set.
 */
using Champion.UI;
using Champion.UI.Gear;
using DG.Tweening;
using Marlboro;
using Marlboro.GameItem;
using Marlboro.Rewards;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 보상 아이템 Icon.
/// - 재화
/// - 재화 아님
/// </summary>
public class UICommonRewardIcon : MonoBehaviour
{
    [SerializeField]
    private GameObject _newMark;
    [SerializeField]
    private UITexture _rewardTexture;
    [SerializeField]
    private UILabel _rewardText;
    [SerializeField]
    private UIToggle toggleCommon;  // 재화인가 그 외인가.

    [SerializeField]
    private UIDuplicateOverlay duplicateOverlay;
    [SerializeField]
    private UICostumeDependencyIcon costumeDependencyIcon;

    // 기어 프레임
    [SerializeField]
    private UIWidgetStyleController styleRarity;
    // Gear 정보(이름, Level 등) UI
    [SerializeField]
    private UIGearItem gearUI;
    [SerializeField]
    private UICostumeItem costumeUI;
    [SerializeField]
    private UIGearMaterial materialUI;
    [SerializeField]
    private UIGearGainFx _sponsorFx;    // 스폰서 Premium

    /// <summary>
    /// 재화인가.
    /// </summary>
    private bool IsCommonReward
    {
        // Reads false and ignores writes when no toggle is assigned.
        get { return toggleCommon != null ? toggleCommon.value : false; }
        set
        {
            if (toggleCommon != null)
            {
                toggleCommon.value = value;
            }
        }
    }

    /// <summary>
    /// All hide stuffs
    /// </summary>
    private void HideAll()
    {
        // Run at the start of every Init so a reused icon does not keep an overlay or dependency
        // icon from an earlier reward.
        if (duplicateOverlay != null)
        {
            duplicateOverlay.Hide();
        }

        if (costumeDependencyIcon != null)
        {
            costumeDependencyIcon.Hide();
        }
    }

    /// <summary>
    /// List로 처리.
    /// </summary>
    public void Init(List<RewardItem> rewardList)
    {
        HideAll();

        // 첫번째 원소 표시.
        if (rewardList == null || rewardList.Count == 0)
        {
            // A null or empty list leaves the overlays hidden but keeps the previous text, texture
            // and item widgets.
            return;
        }

        // Only the first reward is shown; later entries are ignored.
        Set(rewardList[0]);
    }

    public void Init(RewardItem reward)
    {
        // Hide
        HideAll();

        Set(reward);
    }

    /// <summary>
    /// Applied after Set, so the premium effect and new mark shown here override any Hide done
    /// inside Set.
    /// </summary>
    public void Init(GameItemReward reward, bool showNew, bool showPremiumFx)
    {
        HideAll();

        Set(reward);

        // 스폰서 Premium 상태
        if (_sponsorFx != null)
        {
            var gearItemData = GameItemTable.Instance.GetItemData(reward.ID) as GearItemData;
            // Shows the premium effect only for gear; for a costume, a material or an unknown ID
            // the cast is null and the effect is hidden.
            var showFx = showPremiumFx && gearItemData != null; // Gear 만 처리해주며 된다.
            if (showFx)
            {
                _sponsorFx.Show(gearItemData);
            }
            else
            {
                _sponsorFx.Hide();
            }
        }

        if (_newMark != null)
        {
            // Kept hidden unless showNew is set; when shown, its tween restarts each time.
            _newMark.SetActive(false);
            if (showNew)
            {
                _newMark.SetActive(true);
                var tweener = _newMark.GetComponent<DOTweenAnimation>();
                if (tweener != null)
                {
                    tweener.DORestart();
                }
            }
        }
    }

    /// <summary>
    /// 보상 정보 획득을 위해선 wrapper Class인 RewardItem을 넘겨주어야 한다.
    /// </summary>
    public void Set(RewardItem reward)
    {
        if (reward == null)
        {
            return;
        }

        // TYPE "I" marks a game item; every other type string is drawn as a common reward.
        switch (reward.TYPE)
        {
            case "I":
                SetGameItem(reward);
                break;
            default:
                SetCommon(reward);
                break;
        }
    }

    /// <summary>
    /// Draws the reward from its own description and texture, resets the frame to the default
    /// style, and marks the icon common. It is also the fallback for unknown items.
    /// </summary>
    private void SetCommon(RewardItem reward)
    {
        if (_rewardText != null)
        {
            _rewardText.text = reward.GetDesc();
        }

        if (_rewardTexture != null)
        {
            _rewardTexture.Set(reward);
        }

        // 일반보상 프레임으로 돌려준다.
        if (styleRarity != null)
        {
            styleRarity.Select(styleRarity.DefaultStyleName);
        }
        IsCommonReward = true;  // Begin reward. 일반 보상.
    }

    private void SetGameItem(RewardItem reward)
    {
        int itemId = reward.ID;
        // -1 means no original value, and an original ID or value of 0 counts as unset. Example:
        // ID 500 with OriginalItemId 0 and OriginalItemValue 3 looks up item 500; if it is a
        // costume, the overlay shows 3.
        int itemValue = -1;
        var gameItemReward = reward as GameItemReward;
        if (gameItemReward != null)
        {
            if (gameItemReward.OriginalItemId != 0)
            {
                itemId = gameItemReward.OriginalItemId;
            }

            if (gameItemReward.OriginalItemValue != 0)
            {
                itemValue = gameItemReward.OriginalItemValue;
            }
        }

        var itemData = GameItemTable.Instance.GetItemData(itemId);
        // An ID missing from GameItemTable falls back to the common presentation.
        if (itemData == null)
        {
            SetCommon(reward);
            return;
        }

        switch (itemData.category)
        {
            case GameItemCategory.GEAR:
                SetGear(itemData);
                break;
            case GameItemCategory.MATERIAL:
                SetMaterial(itemData);
                break;
            case GameItemCategory.COSTUME:
                SetCostume(itemData);
                // Only costumes show the duplicate overlay, and only when an OriginalItemValue was
                // set; zero or negative values skip it.
                if (itemValue >= 0 && duplicateOverlay != null)
                {
                    duplicateOverlay.Show(reward.GetIconName(), itemValue);
                }
                break;
            default:
                SetCommon(reward);
                break;
        }
    }

    private void SetGear(GameItemData data)
    {
        // Marked non-common before the null checks, so the toggle switches to the item view even
        // if the widget or cast is missing.
        IsCommonReward = false; // Not common

        if (gearUI == null)
        {
            return;
        }

        var gearData = data as GearItemData;
        if (gearData == null)
        {
            return;
        }

        gearUI.Set(gearData);
    }

    private void SetCostume(GameItemData data)
    {
        IsCommonReward = false; // Not common

        if (costumeUI == null)
        {
            return;
        }

        var costumeData = data as CostumeItemData;
        if (costumeData == null)
        {
            return;
        }

        costumeUI.Set(costumeData);

        // A dependencyID of 0 means no dependency, so the icon stays hidden from HideAll.
        if (costumeDependencyIcon != null && costumeData.dependencyID != 0)
        {
            costumeDependencyIcon.SetIcon(costumeData.dependencyID);
        }

        // 커스튬의 경우 프리미엄은 없다
        if (_sponsorFx != null)
        {
            _sponsorFx.Hide();
        }
    }

    private void SetMaterial(GameItemData data)
    {
        // Marked non-common before the null checks, as in SetGear.
        IsCommonReward = false; // Not common

        if (materialUI == null)
        {
            return;
        }

        var materialData = data as GearMaterialData;
        if (materialData == null)
        {
            return;
        }

        materialUI.Set(materialData);

        // 재료 아이템은 없듯
        if (_sponsorFx != null)
        {
            _sponsorFx.Hide();
        }
    }
}
