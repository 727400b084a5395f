/*
 * Drives a glove level-up screen where the player marks spare gloves as material and sees the
 * predicted result before paying. Each selection change reruns SimulateUpgrade on targetGlove plus
 * the materialStuff list, and ApplySimulateResult pushes the predicted level, experience and price
 * into the preview, labels and progress animation. The list of candidate gloves comes from the
 * inventory, filtered by IsPossibleStuffGlove, and feeds a recycling scroll view through
 * OnScrolling. Confirming runs a currency check, sends the upgrade request, and on reply clears
 * the selection and opens a completion popup. Separate handlers equip a glove through a
 * confirmation popup and may leave the mode.
 */
#pragma warning disable 0108 // suppress warning about hiding inherited method

using UnityEngine;
using System;
using System.Collections.Generic;

using Marlboro;
using StringTable = Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Constants;
using Marlboro.Shop;
using Marlboro.Common;
using Marlboro.GameItem;

using MaldivesUnity;


public class UIGloveLevelUpPanel : UITabActivity
{
    /// <summary>
    /// Preview slot that always shows a clone of targetGlove carrying the simulated level and
    /// experience, not the glove as it is now.
    /// </summary>
    [SerializeField] protected UIGloveShopListItem LevelupTarget;
    [SerializeField] private UIRecyclingScrollView _scrollview;
    [SerializeField] protected UILabel TryMoney;
    [SerializeField] protected UILabel PanelTitle;
    [SerializeField] protected TCImageButton TryBtn;
    [SerializeField] private UIMultipleScoringSlider _progress;
    [SerializeField] private UILabel _upgradeText;
    [SerializeField] private UILabel _maxLevelText;
    [SerializeField] private UIGearOptionContainer[] _options;
    [SerializeField] private UILabel _gloveSelectCount;
    [SerializeField] private UIScoringNaturalNumber scoringExp;

    protected GearItem targetGlove;
    /// <summary>
    /// Chosen materials in click order; clicking an entry already here removes it, so a glove
    /// appears at most once, and additions stop at maxSelectCount.
    /// </summary>
    private List<GearItem> materialStuff = new List<GearItem>();
    /// <summary>
    /// Last glove clicked in the list, kept even when that click removed it from the selection; the
    /// detail popup and equip-change popup read it.
    /// </summary>
    private GearItem selectedMaterial;

    protected List<GearItem> gloveItems;

    [SerializeField] private UILabelHelper _defaultGuideText;
    /// <summary>
    /// Outline marker created once and then moved between parents on later calls.
    /// </summary>
    private GameObject outLineObj;

    private int baseBonus;
    private int selectedSlotIndex;
    /// <summary>
    /// Experience gained by the current selection in the last simulation; sent as EXP to the
    /// completion popup after the upgrade reply.
    /// </summary>
    private float curAccumulatedExp;

    private bool AnimationBreaker = true;

    /// <summary>
    /// True only with a target glove and at least one material; drives both the button state and
    /// the guard in OnTryLevelUpClick.
    /// </summary>
    private bool UpgradeAvailable
    {
        get
        {
            if (targetGlove == null) return false;
            if (materialStuff == null) return false;
            if (materialStuff.Count <= 0) return false;

            return true;
        }
    }

    public override void OnEnterPanel()
    {
        OnRefresh();
    }

    [MaldivesService(eMaldivesService.OnRefresh)]
    public override void OnRefresh()
    {
        // Without a target item the panel keeps whatever state it already had.
        if (GloveUpgradeMode.targetItem == null)
        {
            return;
        }

        targetGlove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(GloveUpgradeMode.targetItem.sn);

        PanelTitle.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .GetItem("Scene_GlovesUpgrade_SceneDes");

        _maxLevelText.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .Format("Scene_GlovesUpgrade_MaxLvGuide", CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove));

        int price;
        int exp;
        int level;

        // Simulating with whatever materials are still selected makes the preview and progress bar
        // match the current selection on re-entry.
        SimulateUpgrade(out price, out exp, out level);
        ApplySimulateResult(price, exp, level);

        // The progress slider is scaled so that one GloveLevelExp step makes up one level segment.
        _progress.Init(exp, (long)ConstantTable.Items[ConstantsType.GloveLevelExp]);

        if (scoringExp != null)
        {
            scoringExp.Init(exp);
            // The experience counter shows its value through GetUpgradeExpString, so it shows
            // progress inside the current level, not the running total.
            scoringExp.formatFunc = GetUpgradeExpString;
        }

        RefreshItemList();
        RefreshButtonState();
    }

    /// <summary>
    /// Adds up the level-dependent values of all GLOVE_RESPROB options, stopping at the first null
    /// option slot.
    /// </summary>
    private int GetBonusByItem(GearItem item)
    {
        int bonus = 0;
        for (int i = item.Options.Count, j = 0; j < i; j++)
        {
            if (item.Options[j] == null)
            {
                break;
            }

            if (item.Options[j].Type == GearOptionType.GLOVE_RESPROB)
            {
                bonus += item.Options[j].GetValueFromLevelIndex(item.GetOptionLevelIndex(item.Options[j]));
            }
        }

        return bonus;
    }

    void Reset()
    {
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Reuses the existing outline by reparenting and recentring it; it is loaded from the prefab
    /// path only on the first call.
    /// </summary>
    void RefreshOutLineObject(Transform parent)
    {
        if (outLineObj != null)
        {
            outLineObj.SetActive(true);
            outLineObj.transform.parent = parent;
            outLineObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            var path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
            outLineObj = GameObjectUtils.AttatchObject(parent, path);
        }
    }


    /// <summary>
    /// Toggles a glove in or out of the selection, then reruns the simulation and animates the
    /// preview to the new experience.
    /// </summary>
    public void OnListItemClick(UIGloveShopListItem clickObject)
    {
        int price;
        int exp;
        int level;

        // This first simulation gives the predicted level before the click, used below to refuse
        // further additions once the selection already reaches the max level.
        SimulateUpgrade(out price, out exp, out level);

        // 리스트에 있으면 빼준다.
        if (materialStuff.Contains(clickObject.Item))
        {
            materialStuff.Remove(clickObject.Item);
            clickObject.SetSelectMark(false);
        }
        else
        {
            // Removal is always allowed; only additions are limited, first by count and then by
            // level.
            if (materialStuff.Count >= maxSelectCount)
            {
                UIPopupUtil.ShowCommonPopup(
                    BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_GlovesUpgrade_OverChoice_Title"),
                    BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_GlovesUpgrade_OverChoice_Desc")
                );

                return;
            }

            if (level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove))
            {
                UIPopupUtil.ShowCommonPopup(
                    BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_GlovesUpgrade_MaxLv_Title"),
                    BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance.GetItem("Popup_GlovesUpgrade_MaxLv_Desc")
                );

                return;
            }

            materialStuff.Add(clickObject.Item);
            clickObject.SetSelectMark(true);
        }

        selectedMaterial = clickObject.Item;

        // Second simulation reflects the selection after the toggle.
        SimulateUpgrade(out price, out exp, out level);
        ApplySimulateResult(price, exp, level);

        _progress.Play(exp, scoringTime);
        RefreshExpText(exp);
        RefreshButtonState();
    }

    private readonly int maxSelectCount = 5;

    /// <summary>
    /// Writes the simulated level (as a byte) and experience into the clone, then updates the
    /// preview item, the option comparison against the real glove, and the level, cost and
    /// selected-count labels.
    /// </summary>
    private void ApplySimulateResult(int price, int exp, int level)
    {
        var simulateItem = targetGlove.Clone();
        simulateItem.level = (byte)level;
        simulateItem.Exp = exp;

        LevelupTarget.init(simulateItem, this.gameObject, true);
        GearOptionExtension.OptionUICompareSetting(_options, targetGlove, simulateItem);

        _upgradeText.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .Format("Scene_GlovesUpgrade_ExpectLvGuide", level);

        TryMoney.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .Format("Scene_GlovesUpgrade_Button_UpgradeCost", price);

        _gloveSelectCount.text = BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .GetItem("Scene_GlovesUpgrade_MaterialSelectGuide") + BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .Format("Scene_GlovesUpgrade_MaterialSelectGuide_quantity", materialStuff.Count, maxSelectCount);
    }

    /// <summary>
    /// Predicts the upgrade result. With a level step of 100, level 2, max level 5 and 30 exp, the
    /// cap is 300; materials worth 150 and 200 give min(180,300)=180, then min(380,300)=300, so the
    /// level becomes min(2+3,5)=5 and the gain is 270.
    /// </summary>
    private void SimulateUpgrade(out int price, out int exp, out int level)
    {
        price = 0;
        exp = targetGlove.Exp;
        level = targetGlove.level;

        // Cap on total experience: the remaining levels up to the current max times the experience
        // per level.
        var max = (CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove) - level) * ConstantTable.Items[ConstantsType.GloveLevelExp];
        for (int i = 0; i < materialStuff.Count; ++i)
        {
            var material = materialStuff[i];
            exp = Mathf.Min(
                exp + (int)CommonLogicFunc.GetGloveLevelUpExp(targetGlove, material, MonoSingleton<StaffManager>.instance.IsPlayerStaffOfTypeActive(StaffOptionType.GLOVE_UPGRADE_FEE)),
                (int)max
            );
            // Price adds up per material with no cap, so materials past the experience cap still
            // count toward the cost.
            price += (int)CommonLogicFunc.GetGloveLevelUpPrice(targetGlove, material);
        }

        curAccumulatedExp = exp - targetGlove.Exp;
        // Integer division turns the accumulated experience into whole levels gained, clamped to
        // the current max level.
        level = Mathf.Min(level + exp / (int)ConstantTable.Items[ConstantsType.GloveLevelExp], CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove));
    }

    /// <summary>
    /// Shows details of selectedMaterial, so at least one list item must have been clicked first.
    /// </summary>
    public void OnDetailButtonClick()
    {
        var itemData = GameItemTable.Instance.GetItemData(selectedMaterial.id) as GearItemData;

        var intent = new Intent();
        intent.AddIntentData("ITEM_DATA", itemData);
        intent.AddIntentData("ITEM", selectedMaterial);
        intent.AddIntentData("IS_PLAYER", true);

        UIPopupUtil.ShowPopup("UIGloveDetailPopup", intent, true);
    }

    /// <summary>
    /// A glove is valid material only if it has gear data, is not barred from glove upgrades, is
    /// not the target itself, is not equipped and is not flagged NotMaterial; if the item manager
    /// is unavailable, nothing qualifies.
    /// </summary>
    private bool IsPossibleStuffGlove(GearItem item)
    {
        var data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;

        if (data == null)
        {
            return false;
        }

        if (GloveDataExtension.GloveDataExt.IsDisableMaterial(data, DisableMaterial.GLOVE_UPGRADE))
        {
            return false;
        }

        // 내 장비.
        if (targetGlove.sn == item.sn)
        {
            return false;
        }

        if (!MonoSingleton<GameItemManager>.available)
        {
            return false;
        }

        // 장착중.
        if (MonoSingleton<GameItemManager>.instance.IsEquip(item))
        {
            return false;
        }

        if (item.NotMaterial)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds gloveItems from the sorted gear inventory; the scroll view then asks OnScrolling
    /// for each visible row by index into this list.
    /// </summary>
    void RefreshItemList()
    {
        if (MonoSingleton<GameItemManager>.instance == null)
        {
            return;
        }

        var items = new List<GameItem>(MaldivesInventory.GetItems(GameItemCategory.GEAR));
        items.Sort(GameItemManager.SortGlove);

        gloveItems = new List<GearItem>();

        for (int i = 0; i < items.Count; i++)
        {
            GearItem item = (GearItem)items[i];
            if (item == null || !IsPossibleStuffGlove(item))
            {
                continue;
            }

            gloveItems.Add(item);
        }

        _scrollview.Initialization(gloveItems.Count, OnScrolling);
        // The guide text appears only when no glove qualifies as material.
        _defaultGuideText.gameObject.SetActive(0 == gloveItems.Count);
    }

    private void RefreshButtonState()
    {
        if (TryBtn == null)
        {
            return;
        }

        // With no button assigned, nothing is updated.
        TryBtn.isEnabled = UpgradeAvailable;
    }

    private void RefreshExpText(int exp)
    {
        if (scoringExp == null)
        {
            return;
        }

        // Animates the counter over 0.8 seconds, while the progress bar uses scoringTime.
        scoringExp.Play(exp, 0.8f);
    }

    private float scoringTime = 0.25f;

    /// <summary>
    /// Shows experience within one level. With a step of 100, cur 250 shows 50, cur 200 shows 100
    /// rather than 0, and cur 0 shows 0.
    /// </summary>
    private string GetUpgradeExpString(long cur, long min, long max)
    {
        var upgradeMax = (long)ConstantTable.Items[ConstantsType.GloveLevelExp];
        var filteringNumber = cur;
        var eachUpgradeCurrentExp = cur % upgradeMax;

        if (filteringNumber > 0)
        {
            filteringNumber = eachUpgradeCurrentExp == 0 ? upgradeMax : eachUpgradeCurrentExp;
        }

        return BaseTable<StringTable.LangId, Dictionary<string, string>, StringTable.StringContainer, StringTable.StringTable>.Instance
            .Format("Scene_GlovesUpgrade_Exp_Percent_Color", filteringNumber.ToString("n0"));
    }

    /// <summary>
    /// Fills one recycled row and restores its selection mark from materialStuff, since rows are
    /// reused for different gloves while scrolling.
    /// </summary>
    void OnScrolling(UIRecyclingListItem item, int index)
    {
        if (item == null || item.target == null)
        {
            return;
        }

        var setShopItem = item.GetComponent<UIGloveShopListItem>();
        if (setShopItem == null)
        {
            return;
        }

        // Exceptions raised while filling a row are caught and ignored, leaving that row as it
        // was.
        try
        {
            setShopItem.init(gloveItems[index], this.gameObject, OnListItemClick);
            setShopItem.SetDragScrollView();
            setShopItem.SetSelectMark(materialStuff.Contains(gloveItems[index]));
        }
        catch (Exception)
        {
        }
    }

    public void OnTryLevelUpClick()
    {
        if (!UpgradeAvailable) { return; }

        // The price comes from the full material list in one call, separately from the
        // per-material sum in SimulateUpgrade.
        var price = (int)CommonLogicFunc.GetGloveLevelUpPrice(targetGlove, materialStuff);
        // Registers the price along with this same method as the callback for the currency
        // exchange flow.
        MonoSingleton<GameItemManager>.instance.SetCurrencyExchange(price, OnTryLevelUpClick);

        // The currency check calls one of the two callbacks, starting the request with type "G" or
        // "C".
        ResourceShortage.CheckSoftCurrency(price, () => LevelUpStart("G"), () => LevelUpStart("C"));
    }


    protected void LevelUpStart(string type)
    {
        if (materialStuff == null) { return; }

        var result = materialStuff.ConvertAll(o => o.sn);

        // The request is sent only if the item manager accepts the target's serial number with the
        // material serial numbers.
        if (MonoSingleton<GameItemManager>.instance.CheckGloveLevelUp(targetGlove.sn, result) == false)
        {
            return;
        }

        MonoSingleton<GameItemManager>.instance.RequestGearUpgrade(targetGlove.sn, result, type, OnLevelUp);
    }

    /// <summary>
    /// Reply handler for RequestGearUpgrade; the selection is cleared before the popup opens, and
    /// the list and preview are not rebuilt here.
    /// </summary>
    public void OnLevelUp(Intent it)
    {
        materialStuff.Clear();
        selectedMaterial = null;

        bool isLevelUp = (bool)it["IS_LEVELUP"];
        var result = (it["ITEM"]) as GearItem;
        var prevResult = (it["PREV_ITEM"]) as GearItem;

        var intent = new Intent();
        // Experience gained as computed by the last simulation, which matches the selection that
        // was sent.
        intent["EXP"] = curAccumulatedExp;
        intent["MAIN_GLOVE"] = result;
        intent["PREV_ITEM"] = prevResult;
        intent["IS_LEVELUP"] = isLevelUp;
        intent["ON_OK"] = (UIPopupActivity.OnClickAction)CheckUpgradeAvailable;

        UIPopupUtil.ShowPopup("GearUpgradeCompletePopup", intent, true);
    }

    private void CheckUpgradeAvailable()
    {
    }



    /// <summary>
    /// If the material being chosen is the currently equipped main glove, the default gear from the
    /// constant table is equipped first, then the player is asked whether to equip the target.
    /// </summary>
    public void EquipGloveChangePopup(string title, string dec)
    {
        if (MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == selectedMaterial.sn)
        {
            int curGear = (int)ConstantTable.Instance[ConstantsType.YGOJA_MODEL_DEFAULT_GEAR];
            var defaultItem = MonoSingleton<GameItemManager>.instance.GetGearItem(curGear);
            if (defaultItem != null)
            {
                MonoSingleton<GameItemManager>.instance.RequestItemEquip(defaultItem.sn, (short)GameItemTable.GameItemEquipType.EQUIP, null);
            }
        }

        // Both answers end in PanelExit; only ChangeOK also requests equipping targetGlove.
        UIPopupUtil.ShowCommonPopup(title, dec, true, ChangeOK, ChangeNO);
    }

    void ChangeOK()
    {
        MonoSingleton<GameItemManager>.instance.RequestItemEquip(targetGlove.sn, (short)GameItemTable.GameItemEquipType.EQUIP, null);
        PanelExit();
    }

    void ChangeNO()
    {
        PanelExit();
    }

    /// <summary>
    /// Leaves the mode only when targetGlove has reached its current max upgrade level; otherwise
    /// the panel stays open.
    /// </summary>
    void PanelExit()
    {
        if (targetGlove == null)
        {
            return;
        }


        if (targetGlove.level == CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove) ||
            targetGlove.level == CommonLogicFunc.GetGearCurMaxUpgradeLevel(targetGlove))
        {
            MonoSingleton<GameManager>.instance.DismissMode();
            return;
        }
    }

    /// <summary>
    /// 레벨업 후 소모된 장비 삭제
    /// </summary>
    public void DestoryLevelUpMaterial()
    {
        // Walking from the end keeps removals from shifting entries not yet visited.
        for (int i = materialStuff.Count - 1; i >= 0; i--)
        {
            if (materialStuff != null)
            {
                DestroyGearItem(materialStuff[i]);
            }
        }
        Reset();
        // Rebuilding the list lets the scroll view drop gloves that no longer qualify as material.
        RefreshItemList();
    }
    void DestroyGearItem(GearItem item)
    {
        materialStuff.Remove(item);
    }
}
