/*
 * On entering, it reads from Parcel whether this is the viewer's own profile, whether clan mode is
 * on, the main glove and the list of sub gloves. It fills slot 0 with the main glove and slots 1
 * and up with those sub gloves, then writes a title that counts them. A slot click comes back
 * through OnGloveSlotClick, which maps the slot index to a glove and shows its name, level, main
 * option and sub options, or a message for a locked or empty slot. The shop button leaves the
 * profile by switching the game mode.
 */
using System.Collections.Generic;
using Marlboro;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIProfileGloveTabPanel : UITabActivity
{
    [SerializeField] private UILabel _gloveTitle;
    [SerializeField] private GameObject _goGloveShopBtn;
    [SerializeField] private UILabel _gloveName;
    [SerializeField] private UILabel _gloveLevel;
    [SerializeField] private UIGearOptionContainer _mainOption;
    [SerializeField] private GameObject _subOptionObject;
    [SerializeField] private GameObject _gloveInfoObj;
    [SerializeField] private UILabel _selectedSlotDesc;
    [SerializeField] private List<UIGloveSlotItem> _gloveSlotItemList = new List<UIGloveSlotItem>();
    [SerializeField] private UIGearOptionContainer[] _subOptions;

    private GearItem equipGlove;
    private List<GearItem> subGloves;
    private short level;
    private int myEquipGloveCount;
    private bool isClanMode;
    
    /// <summary>
    /// -1 means no slot is chosen; it is reset on every entry.
    /// </summary>
    private int selectedSlotIndex = -1;

    public override void OnEnterPanel()
    {
        this.selectedSlotIndex = -1;
        if (Parcel.Contains("IS_MY_PROFILE"))
        {
            // Without the key, the shop button keeps its last state.
            this._goGloveShopBtn.SetActive((bool) Parcel["IS_MY_PROFILE"]);
        }

        if (Parcel.Contains("IS_CLAN_MODE"))
        {
            this.isClanMode = (bool) Parcel["IS_CLAN_MODE"];
        }

        // Slots must be filled before the title, because the title reads myEquipGloveCount, which
        // OnRefreshGloveSlot sets.
        this.OnRefreshGloveSlot();
        this.OnRefreshGloveTitle();
        if (this.equipGlove != null)
        {
            this._gloveSlotItemList[0].OnSlotClick();
        }
    }

    public override void OnLeavePanel()
    {
    }

    public override void OnClose()
    {
    }

    private void OnRefreshGloveInfo(int slotIdx)
    {
        GearItem gearItem = null;
        // Slot 0 maps to the main glove, and slots 1 and 2 map to subGloves[0] and subGloves[1].
        // Any other index yields no glove.
        if (slotIdx == 0)
        {
            gearItem = this.equipGlove;
        }
        else if (slotIdx == 1 || slotIdx == 2)
        {
            // Example: slot 2 with one sub glove gives 1 > 1, which is false, so the slot counts
            // as empty.
            if (this.subGloves != null && subGloves.Count > slotIdx - 1)
            {
                gearItem = this.subGloves[slotIdx - 1];
            }
        }

        this._gloveName.cachedGameObject.SetActive(gearItem != null);
        this._gloveLevel.cachedGameObject.SetActive(gearItem != null);
        this._mainOption.gameObject.SetActive(gearItem != null);
        this._gloveInfoObj.SetActive(gearItem != null);
        this._subOptionObject.SetActive(gearItem != null);

        // The description label is the inverse of the detail widgets and is shown only for an
        // empty slot.
        this._selectedSlotDesc.cachedGameObject.SetActive(gearItem == null);
        if (gearItem == null)
        {
            if (this._gloveSlotItemList.Count > slotIdx)
            {
                // The slot widget's lock state picks the message, so a locked slot and an unlocked
                // empty slot get different texts.
                if (this._gloveSlotItemList[slotIdx].isLock)
                {
                    this._selectedSlotDesc.text =
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                            "Scene_Profile_GlovesTap_Select_LockedSlot");
                }
                else
                {
                    this._selectedSlotDesc.text =
                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                            "Scene_Profile_GlovesTap_Select_NoneEquipSlot");
                }
            }

            return;
        }

        // Static data for the glove's id supplies the name key and option data; the level comes
        // from the owned item.
        GearItemData gearItemData = GameItemTable.Instance.GetItemData(gearItem.id) as GearItemData;
        if (gearItemData == null)
        {
            return;
        }

        this._gloveName.text =
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Scene_Profile_GlovesTap_SelectGlovesName_Color",
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gearItemData.nameID));
        // Two arguments: the owned level and the maximum upgrade level that CommonLogicFunc
        // reports for this glove.
        this._gloveLevel.text =
            BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                "Scene_Profile_GlovesTap_SelectGlovesLv_Color",
                gearItem.level, CommonLogicFunc.GetGearCurMaxUpgradeLevel(gearItem));

        this.SetMainOption(gearItem, gearItemData);
        this.SetSubOptions(gearItem, gearItemData);
    }

    private void SetMainOption(GearItem gloveItem, GearItemData gloveItemData)
    {
        if (this._mainOption == null)
        {
            return;
        }

        GearOption gearOption = null;
        GearOptionGroupType groupType = GearOptionGroupType.특수공격;
        int levelIndex = 0;
        int value = 0;

        // Without an owned item, the option comes from the item data at level index 1. With one,
        // the owned item supplies its own level index for that option.
        if (gloveItem == null)
        {
            gearOption = GearOptionTable.FindOption(gloveItemData, groupType);
            levelIndex = 1;
        }
        else
        {
            gearOption = GearOptionTable.FindOption(gloveItem, groupType);
            levelIndex = gloveItem.GetOptionLevelIndex(gearOption);
        }

        // If the glove has no option in that group, the main option widget keeps whatever it
        // showed last.
        if (gearOption == null)
        {
            return;
        }

        value = gearOption.GetValueFromLevelIndex(levelIndex);

        this._mainOption.Set(gearOption, value);
    }
    
    private void SetSubOptions(GearItem gloveItem, GearItemData gloveItemData)
    {
        if (gloveItem != null && gloveItemData != null)
        {
            // Sub option widgets are filled only when both item and data exist, yet the container
            // is shown either way.
            GameItemManager.instance.SetSubGearOption(gloveItem, gloveItemData, this._subOptions);
        }

        if (this._subOptionObject != null)
        {
            this._subOptionObject.SetActive(true);
        }
    }

    private void OnRefreshGloveSlot()
    {
        // The main glove and the sub gloves are counted, and the count restarts on each refresh.
        this.myEquipGloveCount = 0;

        if (Parcel.Contains("MAIN_GLOVE"))
        {
            equipGlove = (GearItem) Parcel["MAIN_GLOVE"];
            this.myEquipGloveCount += equipGlove != null ? 1 : 0;
        }
        this._gloveSlotItemList[0].Init(equipGlove, 0, this.OnGloveSlotClick);

        if (Parcel.Contains("SUB_GLOVES"))
        {
            subGloves = (List<GearItem>) Parcel["SUB_GLOVES"];
            this.myEquipGloveCount += subGloves.Count;
        }

        // Starts at 1 because slot 0 is the main glove, set up above.
        for (int i = 1; i < this._gloveSlotItemList.Count; i++)
        {
            // Locked-slot popups are switched off for every sub slot in this profile view.
            this._gloveSlotItemList[i].isShowLockedPopup = false;
            if (subGloves != null && subGloves.Count > i - 1)
            {
                // Slot i gets subGloves[i - 1] and is unlocked; with two sub gloves and three slot
                // widgets, slots 1 and 2 are filled.
                this._gloveSlotItemList[i].Init(subGloves[i - 1], i, this.OnGloveSlotClick);
                this._gloveSlotItemList[i].UnLockSlot();
            }
            else
            {
                // Slots without a sub glove get no UnLockSlot call, so their lock state is
                // whatever Init leaves.
                this._gloveSlotItemList[i].Init(null, i, this.OnGloveSlotClick);
            }
        }
    }

    private void OnGloveSlotClick(UIGloveSlotItem selected)
    {
        this.selectedSlotIndex = selected.SlotIndex;
        this.OnRefreshGloveInfo(selected.SlotIndex);
    }

    private void OnRefreshGloveTitle()
    {
        if (this.isClanMode)
        {
            // In clan mode a fixed description replaces the count.
            this._gloveTitle.text =
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(
                    "Clan_DefencePage_DefenceGloves_Desc");
        }
        else
        {
            // Arguments are the glove count (the main and the sub gloves) and defaultSubGloveSlotCount + 1,
            // e.g. the main glove and two sub gloves with a default of 2 pass 3 and 3.
            this._gloveTitle.text =
                BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format(
                    "Scene_Profile_GlovesTap_EquipGlovesGuide", this.myEquipGloveCount,
                    GameItemManager.defaultSubGloveSlotCount + 1);
        }
    }

    public void OnGoGloveShopClick()
    {
        // Hands control to GameManager by switching to the glove shop mode; the panel itself does
        // nothing more.
        MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.ShowGloveShop);
    }
}
