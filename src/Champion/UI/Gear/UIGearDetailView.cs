/*
 * Shows the detail view for one gear item, found again by serial number on every refresh. Open
 * checks the inventory, stores the serial and calls OnRefresh, which reloads the item and its
 * table data and then redraws the title, level, options, lock toggle, set bonus and buttons. The
 * max-level preview toggle only redraws options, while the lock toggle sends a server request.
 * Upgrade, grade-up and option-change close the popup and switch game mode with the item attached;
 * equip, unequip and close are raised as events for the owner.
 */
using System;
using Champion;
using Champion.Game;
using GloveDataExtension;
using Marlboro;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.GearSet;
using Marlboro.StringTable;
using Marlboro.Tutorial;
using Marlboro.Xml;
using UnityEngine;

namespace Champion.UI.Gear
{
  public class UIGearDetailView : MonoBehaviour
  {
    public enum eSelect
    {
      NONE,
      SLOT,
      LIST_ITEM,
      OPTION,
      LOOK
    }

    [SerializeField]
    private UIGearListItem _gearIcon;
    [SerializeField]
    private UIGearOptionGroupContainer options;
    [SerializeField]
    private UIToggle toggleShowMaxLevel;
    [SerializeField]
    private UIWidgetStyleController styleMaxLevel;
    [SerializeField]
    private UIToggle _notMaterial;
    [SerializeField]
    private UIToggle toggleMaxLevel;
    [SerializeField]
    private UIToggle toggleEquip;
    [SerializeField]
    private UIButton _upgradeButton;
    [SerializeField]
    private UIButton _exchangeButtons;
    [SerializeField]
    private UIButton _equipButton;
    [SerializeField]
    private UIButton _unEquipButton;
    [SerializeField]
    private GameObject[] _toggleBtn;
    [SerializeField]
    private GameObject _optionChange;
    [SerializeField]
    private UILabel _gloveName;
    [SerializeField]
    private UIWidgetStyleController stylePremium;
    [SerializeField]
    private UITable tableGloveName;
    [SerializeField]
    private UILabel _gloveLevel;
    [SerializeField]
    private UIScoringNaturalNumber scoringExp;
    [Header("Gear Set")]
    [SerializeField]
    private UIToggle toggleGearSet;
    [SerializeField]
    private UIToggle toggleGearSetActive;
    [SerializeField]
    private UIProgressBar progressGearSet;
    [SerializeField]
    private UIGearOption gearSetOption;
    [SerializeField]
    private Transform targetGearSetTooltip;
    /// <summary>
    /// Null means no item is open, and OnRefresh does nothing until Open has stored a serial that
    /// is found in the inventory.
    /// </summary>
    private long? gloveSn;
    private GearItem glove;
    private GearItemData gearData;
    private GearSetData setData;
    private GearOption representOption;
    private GearSetItem setItem;
    public event Action<GearItem> ClickEquip;
    public event Action<GearItem> ClickUnequip;

    public event Action<GearItem> Closed;

    private bool ShowMaxLevel
    {
      // Without a preview toggle the view always shows current levels.
      get { return (toggleShowMaxLevel != null) && toggleShowMaxLevel.value; }
      set { if (toggleShowMaxLevel != null) toggleShowMaxLevel.value = value; }
    }

    private void UpdateOptions()
    {
      if (styleMaxLevel != null)
      {
        // Style 0 is the current-level look and style 1 is the max-level preview look.
        int styleIndex = ShowMaxLevel ? 1 : 0;
        styleMaxLevel.Select(styleIndex);
      }

      if (options != null)
      {
        int level = ShowMaxLevel ? glove.MaxLevel : glove.level;
        options.Set(glove, level);
      }
    }

    public void OnChangeShowMaxLevel()
    {
      UpdateOptions();
      UpdateGearSetOption();
    }

    [MaldivesUnity.MaldivesService(MaldivesUnity.eMaldivesService.OnRefresh)]
    public void OnRefresh()
    {
      if (gloveSn == null)
        return;

      // The item is fetched again from the manager on every refresh rather than kept, so changes
      // to its level or lock state show up. glove and gearData must be set before the Update calls
      // below, because all of them read these fields.
      glove = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(gloveSn.Value);
      gearData = GameItemTable.Instance.GetGear(glove.id);

      if (_gearIcon != null)
      {
        _gearIcon.init(glove, gameObject, true);
      }

      UpdateTitle();
      UpdateLevel();
      UpdateOptions();
      UpdateLock();
      UpdateGearSet();
      RefreshButtonState();
    }

    private void UpdateTitle()
    {
      if (_gloveName != null)
      {
        _gloveName.text = StringTable.Instance.GetItem(gearData.nameID);
      }

      if (stylePremium != null)
      {
        string premiumGearString = EnumUtil<PremiumGearType>.Instance.GetEnumString(gearData.premiumGear);
        stylePremium.Select(premiumGearString);
      }

      if (tableGloveName != null)
      {
        tableGloveName.repositionNow = true;
      }
    }


    private void UpdateGearSet()
    {
      // representOption is reset so that an item with no set, or one whose option ids all miss the
      // option table, shows no set option.
      setData = GearSetTable.Instance.Find(glove.id);
      representOption = null;

      GearSetItem ownedSetItem = GameManager.player.GearSet;
      bool isSetOption = (setData != null);
      bool isOwned = (isSetOption) &&
                     (ownedSetItem != null) &&
                     (setData.ID == ownedSetItem.SetId);
      setItem = (isOwned) ? ownedSetItem : null;

      if (setData != null)
      {
        // The owned set's rarity is used only when this item's set is the one the player holds;
        // otherwise the options for rarity E are shown.
        int gearSetRarity =
          (isOwned) ?
          ownedSetItem.Rarity :
          (int)GearSetRarity.E;

        int[] optionIds = setData.GetOptions(gearSetRarity);
        if (optionIds != null)
        {
          // Only the first option id that resolves in GearOptionTable is kept as the option to
          // show.
          foreach (int option in optionIds)
          {
            var optObj = GearOptionTable.Instance.Get(option);
            if (optObj != null)
            {
              representOption = optObj;
              break;
            }
          }
        }
      }

      if (toggleGearSet != null)
      {
        toggleGearSet.value = isSetOption;
      }

      if (toggleGearSetActive != null)
      {
        toggleGearSetActive.value = isOwned;
      }

      // Items without a set stop here and leave the progress bar and set option as they were.
      if (!isSetOption)
        return;

      if (progressGearSet != null)
      {
        progressGearSet.gameObject.SetActive(!isOwned);
        if (!isOwned)
        {
          // The bar shows the inverse of the set progress, clamped: a progress of 0.25 gives 0.75,
          // and any progress above 1 gives 0. The bar is hidden once the set is owned.
          float progress = setData.GetProgress(
            MonoSingleton<GameItemManager>.instance.GetEquipGears());
          progressGearSet.value = Mathf.Clamp01(1.0f - progress);
        }
      }

      UpdateGearSetOption();
    }

    private void UpdateGearSetOption()
    {
      GearSetItem ownedSetItem = GameManager.player.GearSet;
      if (gearSetOption != null)
      {
        // Level 1 is used when the player holds no set; otherwise the preview toggle picks the
        // owned set's max or current level.
        int level = 1;
        if (ownedSetItem != null)
        {
          level = (ShowMaxLevel) ?
                  ownedSetItem.MaxLevel :
                  ownedSetItem.Level;
        }
        gearSetOption.Set(representOption, level);
      }
    }

    private void UpdateLock()
    {
      if (_notMaterial != null)
      {
        _notMaterial.value = (glove != null) &&
                             glove.NotMaterial;
      }
    }

    private void UpdateLevel()
    {
      bool isVisibleLevelTable = (glove != null);

      if (_gloveLevel != null)
      {
        _gloveLevel.gameObject.SetActive(isVisibleLevelTable);
        if (isVisibleLevelTable)
        {
          _gloveLevel.text = StringTable.Instance.Format("Popup_GlovesInfo_LevelGuide",
            glove.level, glove.MaxLevel);
        }
      }

      if (scoringExp != null)
      {
        long exp = 0;
        // The bar runs from 0 to the GLOVE_MAX_EXP constant, and a max-level item is shown full
        // whatever its stored Exp is.
        long fullExp =
          ( int )ConstantTable.Items[ ConstantsType.GLOVE_MAX_EXP ];

        if( glove != null )
        {
          exp = (glove.IsMaxLevel) ?
                 fullExp :
                 glove.Exp;
        }

        scoringExp.Init( exp, 0, fullExp );
      }
    }

    public void OnChangeMaterialSelection()
    {
      if ((glove == null) || (_notMaterial == null))
        return;

      bool notMaterial = _notMaterial.value;
      // A request is sent only when the toggle differs from the item's state, so setting the
      // toggle from UpdateLock never sends one. The reply is broadcast as RefreshLockMark with the
      // returned item and is not written to glove here.
      if (notMaterial != glove.NotMaterial)
      {
        GameItemService.RequestGearNotMaterial(glove.sn, notMaterial,
                                               (result, resultGlove) =>
                                               {
                                                 UIManager.instance.Notify("RefreshLockMark", resultGlove);
                                               });
      }
    }



    public void OnClickUpgrade()
    {
      ChangeGloveAction(GameType.GearUpgradeMode);
    }

    public void OnClickExchange()
    {
      ChangeGloveAction(GameType.GearGradeUpMode);
    }
    public void OnClickOptionChange()
    {
      ChangeGloveAction(GameType.GearOptionChangeMode);
    }

    private void ChangeGloveAction(GameType mode)
    {
      // The popup closes before the mode change, and the new mode receives the item under the key
      // TARGET_GEAR; the glove level-up (UIGloveLevelUpPanel) takes it as GloveUpgradeMode.targetItem.
      MonoSingleton<UIPopupManager>.instance.ClosePopup();
      if (mode == GameType.GearUpgradeMode)
      {
        GloveUpgradeMode.targetItem = glove;
      }

      Intent intent = new Intent();
      intent.AddIntentData<GearItem>("TARGET_GEAR", glove);
      MonoSingleton<GameManager>.instance.ChangeGameMode(mode, intent);
    }

    public void OnEquipInfoClick()
    {
      if (gearData == null)
        return;

      UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesGainPath_Title"),
                                  StringTable.Instance.GetItem(gearData.acquisitionPath));

    }

    public void OnClickEquip()
    {
      if (ClickEquip != null)
      {
        ClickEquip(glove);
      }
    }

    public void OnClickUnEquip()
    {
      if (ClickUnequip != null)
      {
        ClickUnequip(glove);
      }
    }

    public void Open(long target)
    {
      // An unknown serial clears gloveSn and leaves the view hidden. A known one resets the
      // max-level preview, so each opened item starts on its current level.
      if (MaldivesUnity.MaldivesInventory.GetItem(GameItemCategory.GEAR, target) == null)
      {
        gloveSn = null;
        return;
      }

      gloveSn = target;
      ShowMaxLevel = false;
      OnRefresh();
      gameObject.SetActive(true);
    }

    public void Close()
    {
      gameObject.SetActive(false);
      if (Closed != null)
      {
        // Closed receives the last item loaded by OnRefresh.
        Closed(glove);
      }
    }

    private void RefreshButtonState()
    {
      if (glove == null)
        return;

      // gearData is read again from the item itself here, replacing the table value set in
      // OnRefresh.
      gearData = glove.GetItemData<GearItemData>();

      // Everything is hidden first so that only the set for the current mode shows: the
      // option-change button alone in GearModifyMode, and the toggle buttons otherwise.
      _optionChange.SetActive(false);
      for (int i = 0; i < _toggleBtn.Length; i++)
        _toggleBtn[i].SetActive(false);

      if (MonoSingleton<GameModeManager>.instance.curGameMode.ModeId == GameType.GearModifyMode)
      {
        _optionChange.SetActive(true);
      }
      else
      {
        for (int i = 0; i < _toggleBtn.Length; i++)
          _toggleBtn[i].SetActive(true);

        if (toggleMaxLevel != null)
        {
          toggleMaxLevel.value = glove.IsMaxLevel;
        }

        // A max-level item offers grade-up instead of upgrade, and each of the two buttons checks
        // its own disable type in the item data.
        var targetButton =
            (glove.IsMaxLevel) ? _exchangeButtons : _upgradeButton;
        var disableType =
            (glove.IsMaxLevel) ? DisableUpgrade.CLICK_PERMANENTLY : DisableUpgrade.CLICK_UPGRADE;
        if (targetButton != null)
        {
          targetButton.isEnabled = !gearData.IsDisableUpgrade(disableType);
        }

        if (toggleEquip != null)
        {
          toggleEquip.value = MonoSingleton<GameItemManager>.instance.IsEquip(glove);
        }
        if (_equipButton != null)
        {
          _equipButton.isEnabled = MonoSingleton<GameItemManager>.instance.CanEquip(glove);
        }
        if (_unEquipButton != null)
        {
          _unEquipButton.isEnabled = (MonoSingleton<GameItemManager>.instance.IsMainGlove(glove) == false);
        }
      }
    }

    public void OnPressSetTooltip()
    {
      // When the set is owned, the tooltip gets the player's set and the preview state; otherwise
      // it gets only the set table data.
      if (setItem != null)
      {
        UIGearSetTooltip.Show(targetGearSetTooltip, glove, setItem, ShowMaxLevel);
      }
      else
      {
        UIGearSetTooltip.Show(targetGearSetTooltip, glove, setData);
      }
    }


    public void OnReleaseSetTooltip()
    {
      UIGearSetTooltip.Hide();
    }
  }
}
