using Champion.UI.Gear;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.UserData;
using MaldivesUnity;
using UnityEngine;

namespace Champion.UI
{
	/// <summary>
	/// The gear management screen (GearManagementMode): the player's gear in a list (the
	/// UIGearManagePanel child, entered with this panel as its root and IS_MANAGEMENT), the
	/// detail view of the gear tapped on the right, the inventory count with its expansion, and
	/// the sort order the list follows, the glove and armour tabs. The detail view's equip puts a glove in the main glove's
	/// slot and an armour in the first free armour slot; its unequip empties the gear's slot
	/// (the main glove stays).
	/// </summary>
	public class UIGearManagementPanel : UIPanelActivity
	{
		[SerializeField]
		private UIGearManagePanel _scrollGearPanel;

		[SerializeField]
		private GameObject detailViewPrefab;

		[SerializeField]
		private Transform detailViewSpawn;

		[SerializeField]
		private UILabel _inventoryCount;

		[SerializeField]
		private GameObject _notGearNotice;

		[SerializeField]
		private UINotificationIcon[] newIcons = new UINotificationIcon[0];

		/// <summary>
		/// The order the gear list is sorted in.
		/// </summary>
		public eSortOrder currentSortOrder = eSortOrder.GLOVE_ALL;

		private UIGearDetailView rightView;

		/// <summary>
		/// The detail view of the gear chosen in the list, made on first use (null without a spawn
		/// point).
		/// </summary>
		public UIGearDetailView RightView
		{
			get
			{
				if (rightView == null && detailViewSpawn != null)
				{
					rightView = GameObjectUtils.AttatchObject<UIGearDetailView>(detailViewSpawn, detailViewPrefab);
					if (rightView != null)
					{
						rightView.ClickEquip += EquipGear;
						rightView.ClickUnequip += UnEquipGear;
					}
				}
				return rightView;
			}
		}

		public override void OnEnter()
		{
			base.OnEnter();

			// Back from the trade (the mode's EQUIP_MODE): the list shows the gloves again.
			GearManagementMode mode = MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode) as GearManagementMode;
			if (mode != null && mode.menuMode == eMenuMode.EQUIP_MODE)
			{
				mode.SetMenuMode(eMenuMode.GLOVE_MODE);
			}

			if (RightView != null)
			{
				RightView.Close();
			}

			Intent intent = new Intent();
			intent["ROOT_PANEL"] = this;
			intent["IS_MANAGEMENT"] = true;
			intent["GEAR_SHOP_TYPE"] = eGearManagementType.ALL;
			if (_scrollGearPanel != null)
			{
				_scrollGearPanel.OnEnterPanel(intent);
			}
			RefreshInventoryCount();
			RefreshNewIcon();
		}

		public override void Refresh()
		{
			base.Refresh();
			RefreshInventoryCount();
			RefreshNewIcon();
		}

		/// <summary>
		/// The list tells how many gears it shows: none shows the empty notice.
		/// </summary>
		public void SetGearListCount(int count)
		{
			if (_notGearNotice != null)
			{
				_notGearNotice.SetActive(count == 0);
			}
			RefreshInventoryCount();
		}

		/// <summary>
		/// Buys the next inventory expansion (or tells that there is none).
		/// </summary>
		public void PurchaseInventory()
		{
			InventoryCostItem nextItem = InventoryCostTable.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
			if (nextItem == null)
			{
				UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Title"),
					StringTable.Instance.GetItem("Popup_GlovesInvenExpend_UnlockLimited_Desc"));
				return;
			}

			string title = StringTable.Instance.GetItem("Popup_GlovesInvenExpend_PurchaseGuide_Title");
			string desc = StringTable.Instance.Format("Popup_GlovesInvenExpend_PurchaseGuide_Desc", nextItem.DeltaCount);
			UIPopupShortcut.ShowInventoryPurchasePopup(title, desc, nextItem.Price, () =>
			{
				Refresh();
				if (_scrollGearPanel != null)
				{
					Intent intent = new Intent();
					intent["ROOT_PANEL"] = this;
					intent["IS_MANAGEMENT"] = true;
					intent["GEAR_SHOP_TYPE"] = eGearManagementType.ALL;
					_scrollGearPanel.OnEnterPanel(intent);
				}
			});
		}

		/// <summary>
		/// The slot the gear goes to: a glove to the main glove's slot, an armour to the first
		/// armour slot that is free (else the first). Null when the gear can't be equipped.
		/// </summary>
		private byte? EquipSlotOf(GearItem gear)
		{
			GameItemManager items = MonoSingleton<GameItemManager>.instance;
			if (gear.GearType == GearItemType.Glove)
			{
				GearSlotItem main = items.GetMainGlove() != null ? items.GetMainGlove_Slot() : null;
				return main != null ? main.SlotIdx : (byte)GameItemManager.GloveMainSlotIndex;
			}
			GearSlotType[] armourSlots = { GearSlotType.Helmet, GearSlotType.RobeLight };
			foreach (GearSlotType slot in armourSlots)
			{
				if (items.GetGearItemFromSlotIdx((byte)slot) == null)
				{
					return (byte)slot;
				}
			}
			return (byte)armourSlots[0];
		}

		private void EquipGear(GearItem gear)
		{
			GameItemManager items = MonoSingleton<GameItemManager>.instance;
			if (gear == null || items.IsEquip(gear))
			{
				return;
			}
			if (!items.CanEquip(gear))
			{
				UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_GlovesDisableEquip_Title"),
					StringTable.Instance.GetItem("Popup_GlovesDisableEquip_Desc"));
				return;
			}
			byte? slot = EquipSlotOf(gear);
			if (slot == null)
			{
				return;
			}
			GearItem before = items.GetGearItemFromSlotIdx(slot.Value);
			items.RequestEquipGearSlot(slot.Value, gear.sn, (result, changedSlot) =>
			{
				if (!result.isSuccess)
				{
					// Over the glove cost: the cost popup; else the server's error.
					if (result.errorCode == 45004)
					{
						items.CheckGloveCost(gear.sn, slot.Value);
					}
					else
					{
						UIPopupShortcut.CreateServerRequestFailed(result);
					}
					return;
				}
				if (before != null && gear.GearType == GearItemType.Glove)
				{
					items.RequestEquipGloveLog(before, gear);
				}
				items.ApplyMyEquipGlove();
				RefreshDetail(gear.sn);
			});
		}

		private void UnEquipGear(GearItem gear)
		{
			GameItemManager items = MonoSingleton<GameItemManager>.instance;
			if (gear == null || items.IsMainGlove(gear))
			{
				return;
			}
			GearSlotItem slot = items.GetGearSlotItemFromSn(gear.sn);
			if (slot == null)
			{
				return;
			}
			items.RequestReleaseGloveSlot(slot.SlotIdx, (result, changedSlot) =>
			{
				if (!result.isSuccess)
				{
					UIPopupShortcut.CreateServerRequestFailed(result);
					return;
				}
				items.ApplyMyEquipGlove();
				RefreshDetail(gear.sn);
			});
		}

		/// <summary>
		/// The glove tab: the list shows the gloves.
		/// </summary>
		public void OnClickGloves()
		{
			SetMenu(eMenuMode.GLOVE_MODE);
		}

		/// <summary>
		/// The armour tab: the list shows the armour.
		/// </summary>
		public void OnClickArmours()
		{
			SetMenu(eMenuMode.ARMOR_MODE);
		}

		// The tab the list follows (the management mode's menu mode); the detail view closes.
		private void SetMenu(eMenuMode menu)
		{
			GearManagementMode mode = MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode) as GearManagementMode;
			if (mode != null)
			{
				mode.SetMenuMode(menu);
			}
			if (RightView != null)
			{
				RightView.Close();
			}
			if (_scrollGearPanel != null)
			{
				_scrollGearPanel.OnRefreshGearList();
			}
		}

		/// <summary>
		/// Combine: the glove chosen in the list goes to the glove combine screen as its target.
		/// </summary>
		public void OnClickCombine()
		{
			GearItem gear = UIGearManagePanel.currentItem;
			if (gear == null || gear.GearType != GearItemType.Glove)
			{
				return;
			}
			GloveCombineMode.targetItem = gear;
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GloveCombine);
		}

		/// <summary>
		/// Trade: the glove chosen in the list goes to the trade screen (GearExchangeMode, the management
		/// mode in its EQUIP_MODE, where UIGearExchangePanel lists the gloves) as TARGET_GEAR.
		/// </summary>
		public void OnClickTrade()
		{
			GearItem gear = UIGearManagePanel.currentItem;
			if (gear == null || gear.GearType != GearItemType.Glove)
			{
				return;
			}
			GearManagementMode mode = MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode) as GearManagementMode;
			if (mode != null)
			{
				mode.SetMenuMode(eMenuMode.EQUIP_MODE);
			}
			Intent intent = new Intent();
			intent.AddIntentData<GearItem>("TARGET_GEAR", gear);
			MonoSingleton<GameManager>.instance.ChangeGameMode(GameType.GearExchangeMode, intent);
		}

		/// <summary>
		/// The screen after a change of slots: the list, the count and the gear's detail again.
		/// </summary>
		private void RefreshDetail(long sn)
		{
			Refresh();
			if (_scrollGearPanel != null)
			{
				_scrollGearPanel.OnRefreshGloveList();
			}
			if (RightView != null && RightView.gameObject.activeSelf)
			{
				RightView.Open(sn);
			}
		}

		/// <summary>
		/// Brings the new-gear marks of the screen up to date.
		/// </summary>
		public void RefreshNewIcon()
		{
			foreach (UINotificationIcon icon in newIcons)
			{
				if (icon != null)
				{
					icon.Refresh();
				}
			}
		}

		private void RefreshInventoryCount()
		{
			if (_inventoryCount == null)
			{
				return;
			}
			_inventoryCount.text = StringTable.Instance.Format("Scene_EquipManage_Equip_Rate", MaldivesInventory.GetItemCount(GameItemCategory.GEAR), MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
		}
	}
}
