/*
 * Shows one glove either as an owned item, looked up by serial number, or as a catalog preview
 * built from an item id. It routes the view's buttons to equip, unequip, sell, upgrade, limit
 * break, combine and option change actions. OnShow, OnShowDictionary and OnShowGloveSelct set the
 * mode flags and the serial or id, then call OnRefresh, which fills the icon, options, labels and
 * experience gauge and ends in RefreshButtonState. In preview modes a placeholder GearItem is
 * assembled by CreateFakeGearItem and GambleOption, while the owned mode loads the glove field
 * that the action checks read. Each Check method returns an eUpgradeState that both enables a
 * button and, on click, picks the failure popup text.
 */
using GloveDataExtension;
using Marlboro;
using Marlboro.Common;
using Marlboro.Constants;
using Marlboro.GameItem;
using Evdebex.Skill;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using System.Collections.Generic;
using UnityEngine;

public class UIGloveManageView : MonoBehaviour
{
    [SerializeField]
    private UIGloveShopListItem _gloveIcon = null;

    [SerializeField]
    private UIGearOptionContainer[] _options = null;

    [SerializeField]
    private UIToggle _notMaterial = null;

    [SerializeField]
    private UIToggle _showMaxLevel = null;

    [SerializeField]
    private TCImageButton _equipButton = null;

    [SerializeField]
    private TCImageButton _unEquipButton = null;

    [SerializeField]
    private TCImageButton _sellButton = null;

    [SerializeField]
    private TCImageButton _equipInfoButton = null;

    [SerializeField]
    private UILabel _gloveName = null;

    [SerializeField]
    private UILabel _gloveLevel = null;

    [SerializeField]
    private UIScoringNaturalNumber scoringExp = null;

    [SerializeField]
    private UILabel _gloveType = null;
    /// <summary>
    /// Serial of the owned glove to show; -1 means none, and both OnShow and the owned branch of
    /// OnRefresh return early on it.
    /// </summary>
    private long gloveSn = -1L;

    [SerializeField]
    private TCImageButton _upgradeButton = null;

    [SerializeField]
    private TCImageButton _limitBreakButton = null;

    [SerializeField]
    private TCImageButton _combineButtons = null;

    [SerializeField]
    private TCImageButton _optionButton = null;
    /// <summary>
    /// Item id shown by the preview modes; the owned mode does not read it.
    /// </summary>
    private int selectedGearItemId = 0;

    /// <summary>
    /// Loaded only by the owned branch of OnRefresh; every action check returns impossible or false
    /// while it is null.
    /// </summary>
    private GearItem glove = null;

    /// <summary>
    /// Table row of the glove on display; while it is null, OnRefresh leaves the name and type
    /// labels and the button states untouched.
    /// </summary>
    private GearItemData gearData = null;

    private UIGloveShopTap _rootPanel = null;

    /// <summary>
    /// When either this flag or isShowGloveSelct is true, OnRefresh takes the preview branch
    /// instead of the owned one.
    /// </summary>
    private bool isShowDictionary = false;

    private bool isShowGloveSelct = false;

    /// <summary>
    /// True in the clan defense glove mode, which adds clan war conditions to the equip and unequip
    /// button rules.
    /// </summary>
    private bool IsClanMode => MonoSingleton<GameManager>.instance.curGameMode.ModeId == GameType.ClanDefenseGloveMode;

    [MaldivesService(eMaldivesService.OnRefresh)]
    public void OnRefresh()
    {
        // Preview branch: the glove is built from selectedGearItemId rather than read from the
        // inventory.
        if (isShowDictionary || isShowGloveSelct)
        {
            gearData = GameItemTable.Instance.GetGear(selectedGearItemId);
            // An unknown id returns before any widget changes, so the view keeps its previous
            // contents.
            if (gearData == null)
            {
                return;
            }
            GearItem gearItem = CreateFakeGearItem();
            // Max-level view sets the level to the glove's current upgrade cap and uses the
            // max-level option display; otherwise the preview is shown at level 1.
            if (_showMaxLevel.value)
            {
                gearItem.level = (byte)CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem);
                _options.OptionUIMaxLevelSetting(gearItem);
            }
            else
            {
                gearItem.level = 1;
                _options.OptionUISetting(gearItem);
            }
            _gloveIcon.init(gearItem, base.gameObject, noPreEquip: false);
            _gloveIcon.SetForceLimit(2, _showMaxLevel.value);
            _gloveLevel.text = StringTable.Instance.Format("Popup_GlovesInfo_LevelGuide", gearItem.level, CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem));
            // Only dictionary mode applies the previewed glove to the player; glove select mode
            // only displays it.
            if (isShowDictionary)
            {
                GameItemManager.instance.ApplyGlove(GameManager.player, gearItem);
            }
            // Controls that need an owned glove are hidden in preview; the equip info button is
            // shown when one is assigned.
            _notMaterial.gameObject.SetActive(value: false);
            _equipButton.gameObject.SetActive(value: false);
            _unEquipButton.gameObject.SetActive(value: false);
            _sellButton.gameObject.SetActive(value: false);
            if (null != _equipInfoButton)
            {
                _equipInfoButton.gameObject.SetActive(value: true);
            }
        }
        else
        {
            if (gloveSn == -1)
            {
                return;
            }
            // Owned branch: the glove and its table row are reloaded on every refresh, so changes
            // made elsewhere appear here.
            glove = GameItemManager.instance.GetGearItemFromSn(gloveSn);
            gearData = GameItemTable.Instance.GetGear(glove.id);
            GearItem gearItem2 = glove;
            if (_showMaxLevel.value)
            {
                // The max-level view works on a clone, so the owned item's level and Exp stay
                // untouched; Exp is zeroed on the clone only.
                gearItem2 = glove.Clone();
                gearItem2.level = (byte)CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem2);
                gearItem2.Exp = 0;
                _options.OptionUIMaxLevelSetting(gearItem2);
            }
            else
            {
                gearItem2 = glove;
                _options.OptionUISetting(glove);
            }
            _gloveIcon.init(gearItem2, base.gameObject, noPreEquip: true);
            _gloveLevel.text = StringTable.Instance.Format("Popup_GlovesInfo_LevelGuide", gearItem2.level, _showMaxLevel.value ? CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem2) : CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove));
            // The gauge is shown full when the glove is at its current cap or in max-level view,
            // and shows the stored Exp otherwise. Example: level 5 of cap 10 with Exp 30 shows 30
            // out of BeginNeedExp, while level 10 of 10 shows BeginNeedExp.
            int value = (gearItem2.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem2) || _showMaxLevel.value) ? ((int)ConstantTable.Items[ConstantsType.BeginNeedExp]) : ((int)gearItem2.Exp);
            if ((Object)scoringExp != (Object)null)
            {
                scoringExp.Init(value, 0L, (long)ConstantTable.Items[ConstantsType.BeginNeedExp]);
            }
            // Exactly one of equip and unequip is visible, chosen by the equip state, and both
            // colliders are switched back on on every refresh.
            bool flag = GameItemManager.instance.IsEquip(glove);
            _equipButton.gameObject.SetActive(!flag);
            _unEquipButton.gameObject.SetActive(flag);
            _equipButton.GetComponent<Collider>().enabled = true;
            _unEquipButton.GetComponent<Collider>().enabled = true;
            _notMaterial.gameObject.SetActive(value: true);
            // The toggle mirrors the stored flag, which OnChangeMaterialSelection compares against
            // before sending anything.
            _notMaterial.value = glove.NotMaterial;
            if (flag)
            {
                // Outside clan mode, or with no clan war defence info, unequip is allowed unless
                // this is the main glove. In clan mode with that info, it is allowed only in the
                // Ready state and only when this glove is not GloveSn1.
                _unEquipButton.isEnabled = ((!IsClanMode || MonoSingleton<ClanManager>.instance.clanWarDefenceInfo == null) ? (!GameItemManager.instance.IsMainGlove(glove)) : (MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Ready && !(MonoSingleton<ClanManager>.instance.clanWarDefenceInfo.GloveSn1 == glove.sn)));
            }
            bool flag2 = !flag;
            // Selling is enabled only for a glove that is not equipped.
            _sellButton.isEnabled = flag2;
        }
        // Runs after either branch, so name, type and button states follow whichever glove
        // gearData now holds.
        if (gearData != null)
        {
            _gloveName.text = StringTable.Instance.Format("Popup_GlovesInfo_GlovesName_Color", StringTable.Instance.GetItem(gearData.nameID));
            _gloveType.text = StringTable.Instance.GetItem(gearData.mainOptionTypeString);
            RefreshButtonState();
        }
    }

    /// <summary>
    /// Builds an unsaved GearItem for selectedGearItemId from every option group of its table row
    /// whose type is not Normal, picking one option per group through GambleOption. A Main pick
    /// sets MainOption_ID, while a Sub pick sets Option1_ID and its level index, so a later Sub
    /// group overwrites an earlier one's. Each pick is also appended to Options, which GambleOption
    /// reads to skip repeats. A group with no candidate left adds nothing.
    /// </summary>
    private GearItem CreateFakeGearItem()
    {
        GearItem gearItem = new GearItem();
        gearItem.id = selectedGearItemId;
        List<int> list = new List<int>();
        List<int> oids = gearData.OptionGroupIDs.FindAll((int oid) => !GearOptionTable.Instance.CheckOptionGroupType(oid, GearOptionGroupType.Normal));
        list.AddRange(oids);
        for (int i = 0; i < list.Count; i++)
        {
            if (GambleOption(gearItem, list[i], out int level_idx) is GearOption gearOption)
            {
                if (gearOption.GroupType == GearOptionGroupType.Main)
                {
                    gearItem.MainOption_ID = GearOption.MakeOptionId(gearOption);
                }
                else if (gearOption.GroupType == GearOptionGroupType.Sub)
                {
                    gearItem.Option1_ID = GearOption.MakeOptionId(gearOption);
                    gearItem.Option1_LvIdx = (byte)level_idx;
                }
                gearItem.Options.Add(gearOption);
            }
        }
        return gearItem;
    }

    /// <summary>
    /// Selection is deterministic, not random. The method keeps the group's options whose Type and
    /// Param pair is not already on the item, then sorts them by OptionWeight ascending. The
    /// max-level view takes the lowest weight with level_idx equal to its OptionValues count;
    /// otherwise it takes the highest weight with level_idx 1. Example: weights 5, 20 and 75 give 5
    /// in max-level view and 75 otherwise. Equal weights have no fixed order, because List.Sort is
    /// not stable.
    /// </summary>
    private GearOption GambleOption(GearItem item, int groupId, out int level_idx)
    {
        // Stays 0 when the method returns null.
        level_idx = 0;
        Dictionary<int, GearOption> optionGroup = GearOptionTable.Instance.GetOptionGroup(groupId);
        List<GearOption> list = new List<GearOption>();
        foreach (KeyValuePair<int, GearOption> item2 in optionGroup)
        {
            List<GearOption> list2 = item.Options.FindAll((GearOption o) => item2.Value.Type == o.Type && item2.Value.Param == o.Param);
            if (list2 == null || list2.Count == 0)
            {
                list.Add(item2.Value);
            }
        }
        if (list == null || list.Count == 0)
        {
            return null;
        }
        List<GearOption> list3 = new List<GearOption>();
        foreach (GearOption item3 in list)
        {
            list3.Add(item3);
        }
        list3.Sort((GearOption o1, GearOption o2) => o1.OptionWeight.CompareTo(o2.OptionWeight));
        if (list3 == null || list3.Count <= 0)
        {
            return null;
        }
        int index = (!_showMaxLevel.value) ? (list3.Count - 1) : 0;
        level_idx = (_showMaxLevel.value ? list3[index].OptionValues.Count : 1);
        return list3[index];
    }

    public void OnChangeMaterialSelection()
    {
        // A toggle value equal to the stored flag, which is what OnRefresh sets, sends no request.
        // On response the root panel is refreshed if one was found.
        if (glove != null && _notMaterial.value != glove.NotMaterial)
        {
            GameItemService.RequestGearNotMaterial(glove.sn, _notMaterial.value, delegate
            {
                if ((Object)_rootPanel != (Object)null)
                {
                    _rootPanel.Refresh();
                }
            });
        }
    }

    /// <summary>
    /// Rebuilds the whole view so the icon, options, level label and gauge all follow the toggle.
    /// </summary>
    public void OnChangeShowMaxLevel()
    {
        OnRefresh();
    }

    public void OnClickUpgrade()
    {
        // Uses the same check that RefreshButtonState uses for enabling, and shows the popup for
        // the specific failure reason.
        eUpgradeState eUpgradeState = CheckUpgradeState();
        if (eUpgradeState != eUpgradeState.possible)
        {
            FailPopupMessage(eUpgradeState);
        }
        else
        {
            ChangeGloveAction(GameType.GloveUpgrade);
        }
    }

    public void OnClickLimitBreak()
    {
        eUpgradeState eUpgradeState = CheckLimitBreakState();
        if (eUpgradeState != eUpgradeState.possible)
        {
            FailPopupMessage(eUpgradeState);
        }
        else
        {
            ChangeGloveAction(GameType.GloveLimitUpgrade);
        }
    }

    public void OnClickCombine()
    {
        eUpgradeState eUpgradeState = CheckCombineState();
        if (eUpgradeState != eUpgradeState.possible)
        {
            FailPopupMessage(eUpgradeState);
        }
        else
        {
            ChangeGloveAction(GameType.GloveCombine);
        }
    }

    public void OnClickOptionChange()
    {
        if (CheckOptionChangeState())
        {
            Intent intent = new Intent();
            intent["ITEM_SN"] = glove.sn;
            UIPopupUtil.ShowPopup("GearOptionChangePopup", intent, true);
        }
    }

    /// <summary>
    /// Closes the current popup and stores the glove in the target mode before switching to it, so
    /// the mode finds its target when it starts. Limit break stores no target here.
    /// </summary>
    private void ChangeGloveAction(GameType mode)
    {
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
        switch (mode)
        {
            case GameType.GloveUpgrade:
                GloveUpgradeMode.targetItem = glove;
                break;
            case GameType.GloveCombine:
                GloveCombineMode.targetItem = glove;
                break;
        }
        GameManager.instance.ChangeGameMode(mode);
    }

    public void OnClickSell()
    {
        if (!IsPossibleSell())
        {
            return;
        }
        // Any pending equip is cancelled, then the shared sell list is reduced to this single
        // glove. Of the two callbacks, the first closes the popup and the second empties the list
        // again.
        OnCancleEquip();
        UIGloveManagePanel.GloveSellList.Clear();
        UIGloveManagePanel.GloveSellList.Add(glove);
        _rootPanel.OnGloveSell(delegate
        {
            MonoSingleton<UIPopupManager>.instance.ClosePopup();
        }, delegate
        {
            UIGloveManagePanel.GloveSellList.Clear();
        });
    }

    public void OnEquipInfoClick()
    {
        if (gearData != null)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesGainPath_Title"), StringTable.Instance.GetItem(gearData.acquisitionPath));
        }
    }

    public void OnClickEquip()
    {
        // A glove whose data disables equipping shows an explanation popup instead of being
        // equipped.
        if (gearData != null && gearData.disableEquip)
        {
            UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesDisableEquip_Title"), StringTable.Instance.GetItem("Popup_GlovesDisableEquip_Desc"));
        }
        else if ((Object)_rootPanel != (Object)null)
        {
            _rootPanel.EquipGlove(glove);
        }
    }

    public void OnClickUnEquip()
    {
        if ((Object)_rootPanel != (Object)null)
        {
            _rootPanel.UnEquipGlove(glove);
        }
    }

    private void OnCancleEquip()
    {
        if ((Object)_rootPanel != (Object)null)
        {
            _rootPanel.EquipCancel();
        }
    }

    public void OnShow(long glove_sn)
    {
        gloveSn = glove_sn;
        // A -1 serial is ignored completely and the view keeps its state. Otherwise the view
        // switches to owned mode, finds the shop tab in the scene and resets max-level view to off
        // before refreshing.
        if (gloveSn != -1)
        {
            isShowDictionary = false;
            isShowGloveSelct = false;
            _rootPanel = Object.FindObjectOfType<UIGloveShopTap>();
            _showMaxLevel.value = false;
            OnRefresh();
            base.gameObject.SetActive(value: true);
        }
    }

    public void OnShowDictionary(int gloveItemId)
    {
        // Dictionary preview opens in max-level view and does not look up the root panel.
        isShowDictionary = true;
        _showMaxLevel.value = true;
        selectedGearItemId = gloveItemId;
        base.gameObject.SetActive(value: true);
        OnRefresh();
    }

    public void OnShowGloveSelct(int gloveItemId)
    {
        // Same as OnShowDictionary, except that OnRefresh does not apply the glove to the player.
        isShowGloveSelct = true;
        _showMaxLevel.value = true;
        selectedGearItemId = gloveItemId;
        base.gameObject.SetActive(value: true);
        OnRefresh();
    }

    public void OnClose()
    {
        // Cancels any pending equip before hiding the view.
        OnCancleEquip();
        base.gameObject.SetActive(value: false);
    }

    private void RefreshButtonState()
    {
        // Returns in owned mode when no glove is loaded. Preview modes continue and hide the
        // upgrade, limit break, combine and option buttons.
        if (glove == null && !isShowDictionary && !isShowGloveSelct)
        {
            return;
        }
        if ((Object)_combineButtons != (Object)null)
        {
            _combineButtons.gameObject.SetActive(!isShowDictionary && !isShowGloveSelct);
        }
        if ((Object)_upgradeButton != (Object)null)
        {
            _upgradeButton.gameObject.SetActive(!isShowDictionary && !isShowGloveSelct);
        }
        if ((Object)_limitBreakButton != (Object)null)
        {
            _limitBreakButton.gameObject.SetActive(!isShowDictionary && !isShowGloveSelct);
        }
        if ((Object)_optionButton != (Object)null)
        {
            _optionButton.gameObject.SetActive(!isShowDictionary && !isShowGloveSelct);
        }
        // In preview modes glove may be null, so these checks return impossible and the buttons
        // end up disabled.
        _limitBreakButton.isEnabled = (eUpgradeState.possible == CheckLimitBreakState());
        _upgradeButton.isEnabled = (eUpgradeState.possible == CheckUpgradeState());
        _combineButtons.isEnabled = (eUpgradeState.possible == CheckCombineState());
        if ((Object)_equipButton != (Object)null)
        {
            // Equip is enabled unless the data disables it, and in clan mode only while the clan
            // war state is Ready.
            _equipButton.isEnabled = !gearData.disableEquip;
            if (_equipButton.isEnabled && IsClanMode)
            {
                _equipButton.isEnabled = (MonoSingleton<ClanManager>.instance.GetClanWarState() == ClanState.Ready);
            }
        }
    }

    private bool IsPossibleSell()
    {
        if (glove == null)
        {
            return false;
        }
        // The default glove, whose id comes from the constant table, cannot be sold, and a popup
        // explains why.
        if (glove.id == (int)ConstantTable.Instance[ConstantsType.DefaultGlovesItemID])
        {
            FailPopupMessage("Popup_GlovesSellFail_Title", "Popup_GlovesSellFail_Des_21001");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The order of the checks decides which failure is reported: missing data, then disabled
    /// upgrade, then lack of material, then the level cap.
    /// </summary>
    private eUpgradeState CheckUpgradeState()
    {
        if (glove == null)
        {
            return eUpgradeState.impossible;
        }
        if (!(GameItemTable.Instance.GetItemData(glove.id) is GearItemData gearItemData))
        {
            return eUpgradeState.impossible;
        }
        if (gearItemData.IsDisableUpgrade(DisableUpgrade.LEVEL_UP))
        {
            return eUpgradeState.upgrade_disable;
        }
        // Counts every gear item in the inventory, this glove included, whose data allows level-up
        // material use. A count of one or less therefore leaves no second item to consume.
        int num = 0;
        List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.Gear);
        if (items != null)
        {
            foreach (GearItem item in items)
            {
                if (GameItemTable.Instance.GetItemData(item.id) is GearItemData gearItemData2 && !gearItemData2.IsDisableMaterial(DisableMaterial.LEVEL_UP))
                {
                    num++;
                }
            }
        }
        if (num <= 1)
        {
            return eUpgradeState.upgrade_material;
        }
        if (glove.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove))
        {
            // At the cap, the result points to limit break while breaks remain below
            // LimitBreakCount, and reports the final maximum otherwise.
            return (CommonLogicFunc.GetCurrentLimitBreakCount(glove) < CommonLogicFunc.LimitBreakCount) ? eUpgradeState.upgrade_limit : eUpgradeState.upgrade_maxLevel;
        }
        return eUpgradeState.possible;
    }

    /// <summary>
    /// Limit break is possible only when it is not disabled, breaks remain, and the glove has
    /// already reached its current level cap.
    /// </summary>
    private eUpgradeState CheckLimitBreakState()
    {
        if (glove == null)
        {
            return eUpgradeState.impossible;
        }
        if (!(GameItemTable.Instance.GetItemData(glove.id) is GearItemData gearItemData))
        {
            return eUpgradeState.impossible;
        }
        if (gearItemData.IsDisableUpgrade(DisableUpgrade.LIMITED_OVER))
        {
            return eUpgradeState.limit_disable;
        }
        int num = CommonLogicFunc.GetCurrentLimitBreakCount(glove);
        if (num >= CommonLogicFunc.LimitBreakCount)
        {
            return eUpgradeState.limit_maxLimit;
        }
        if (glove.level < CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove))
        {
            return eUpgradeState.limit_maxLevel;
        }
        return eUpgradeState.possible;
    }

    /// <summary>
    /// Re-reads the owned glove by serial. One option or fewer, meaning no sub option to change,
    /// blocks with a popup. A serial that is not found passes.
    /// </summary>
    private bool CheckOptionChangeState()
    {
        if (glove == null)
        {
            return false;
        }
        GearItem gearItemFromSn = GameItemManager.instance.GetGearItemFromSn(glove.sn);
        if (gearItemFromSn != null && gearItemFromSn.Options.Count <= 1)
        {
            FailPopupMessage("Popup_UnSubOptionChangeFail_Title", "Popup_UnSubOptionChangeFail_Des");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks in order: disabled conversion, fewer than two same-rarity gear items usable as
    /// conversion material (this glove counts), maximum rarity, level not at the current cap, and
    /// finally the glove being in a gear slot or being the main glove.
    /// </summary>
    private eUpgradeState CheckCombineState()
    {
        if (glove == null)
        {
            return eUpgradeState.impossible;
        }
        if (!(GameItemTable.Instance.GetItemData(glove.id) is GearItemData gearItemData))
        {
            return eUpgradeState.impossible;
        }
        if (gearItemData.IsDisableUpgrade(DisableUpgrade.CONVERT))
        {
            return eUpgradeState.combine_disable;
        }
        int num = 0;
        List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.Gear);
        if (items != null)
        {
            foreach (GearItem item in items)
            {
                if (item != null && GameItemTable.Instance.GetItemData(item.id) is GearItemData gearItemData2 && gearItemData2.rarity == gearItemData.rarity && !gearItemData2.IsDisableMaterial(DisableMaterial.CONVERT))
                {
                    num++;
                }
            }
        }
        if (num <= 1)
        {
            return eUpgradeState.combine_material;
        }
        if (gearItemData.rarity == GameItemTable.Instance.GloveMaxRarity)
        {
            return eUpgradeState.combine_rarity;
        }
        if (glove.level != CommonLogicFunc.GetGearCurMaxUpgradeLevel(glove))
        {
            return eUpgradeState.combine_maxLevel;
        }
        if (GameItemManager.instance.GetGearSlotItemFromSn(glove.sn) != null || GameItemManager.instance.GetMainGlove().sn == glove.sn)
        {
            return eUpgradeState.combine_discord;
        }
        return eUpgradeState.possible;
    }

    private void FailPopupMessage(string title, string desc)
    {
        // Both arguments are string table keys and are resolved here before display.
        UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem(title), StringTable.Instance.GetItem(desc), true, null);
    }

    /// <summary>
    /// Maps each failure state to a title and description key. The impossible and possible states
    /// show nothing.
    /// </summary>
    private void FailPopupMessage(eUpgradeState state)
    {
        switch (state)
        {
            case eUpgradeState.upgrade_disable:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgrade_FailGuide_Desc");
                break;
            case eUpgradeState.upgrade_limit:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgrade_FailGuide_Desc_LimitedOver");
                break;
            case eUpgradeState.upgrade_maxLevel:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgrade_FailGuide_Desc_MaxLv");
                break;
            case eUpgradeState.upgrade_material:
                FailPopupMessage("Popup_GlovesUpgrade_FailGuide_Title", "Popup_GlovesUpgradeMeterialNone_Desc");
                break;
            case eUpgradeState.limit_disable:
                FailPopupMessage("Popup_GlovesLimitedOverCome_FailGuide_Title", "Popup_GlovesLimitedOverCome_FailGuide_Desc");
                break;
            case eUpgradeState.limit_maxLimit:
                FailPopupMessage("Popup_GlovesLimitedOverCome_FailGuide_Title", "Popup_GlovesLimitedOverCome_FailGuide_Desc_LvMax");
                break;
            case eUpgradeState.limit_maxLevel:
                FailPopupMessage("Popup_GlovesLimitedOverCome_FailGuide_Title", "Popup_GlovesLimitedOverCome_FailGuide_Desc_LvUp");
                break;
            case eUpgradeState.combine_disable:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvert_FailGuide_Desc");
                break;
            case eUpgradeState.combine_rarity:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvertGuide_Des_MaxRarity");
                break;
            case eUpgradeState.combine_maxLevel:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvertGuide_Des");
                break;
            case eUpgradeState.combine_discord:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_EquipGlovesUnLevelUp_Des");
                break;
            case eUpgradeState.combine_material:
                FailPopupMessage("Popup_GlovesConvert_FailGuide_Title", "Popup_GlovesConvertGuide_Des_NoMaterial");
                break;
        }
    }

    /// <summary>
    /// Result of the upgrade, limit break and combine checks. The prefixes name the action, and the
    /// suffixes name which condition failed.
    /// </summary>
    private enum eUpgradeState
    {
        impossible = 0,
        possible = 1,
        upgrade_disable = 2,
        upgrade_limit = 3,
        upgrade_maxLevel = 4,
        upgrade_material = 5,
        limit_disable = 6,
        limit_maxLimit = 7,
        limit_maxLevel = 8,
        combine_disable = 9,
        combine_rarity = 10,
        combine_maxLevel = 11,
        combine_material = 12,
        combine_discord = 13
    }
}
