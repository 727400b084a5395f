/*
 * Shows the player's gear inventory in a recycling scroll list and, depending on how the panel is
 * entered, either browses and equips gear or picks gear to sell or dismantle. OnEnterPanel reads
 * the mode and parent panel from the intent, then initData rebuilds gearList, the sn array and the
 * sn-to-row map, and restarts the scroll view. The scroll view then calls OnScrolling for each
 * visible row. Clicks and rarity toggles change the static sell and dismantle lists and their
 * running totals, which are static and shared by every instance. The totals are pushed to the sell
 * panel after each change.
 */
using System;
using System.Collections.Generic;
using Champion.Game;
using Champion.UI;
using MaldivesUnity;
using Marlboro;
using Marlboro.Common;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.UserData;
using Marlboro.Xml;
using UnityEngine;
using UnityEngine.UI;

public class UIGearManagePanel : MonoBehaviour
{
	/// <summary>
	/// Static and shared by all instances. It is cleared on every refresh and set by clicks and
	/// auto-scroll, so it always holds the last row the player touched in any instance.
	/// </summary>
	public static GearItem currentItem
	{
		get;
		private set;
	}

	/// <summary>
	/// Gives outside code the current sell picks. The list outlives the panel because it is only
	/// emptied by InitSellCost.
	/// </summary>
	public static IList<GearItem> GearSellList
	{
		get
		{
			return UIGearManagePanel._sellGearList;
		}
	}

	public static IList<GearItem> GearDecompositionList
	{
		get
		{
			return UIGearManagePanel._decompositionGearList;
		}
	}

	/// <summary>
	/// Clears the list and the gold total together, so the total stays equal to the sum of
	/// GetGloveSellCost over the listed items.
	/// </summary>
	public static void InitSellCost()
	{
		UIGearManagePanel._sellGearList.Clear();
		UIGearManagePanel._sellCostGold = 0L;
	}

	/// <summary>
	/// Clears the dismantle picks and their material total together, keeping the two consistent.
	/// </summary>
	public static void InitDecompositionCoast()
	{
		UIGearManagePanel._decompositionGearList.Clear();
		UIGearManagePanel._decompositionCostOCoin = 0L;
	}

	/// <summary>
	/// Orders rarity high to low, then main option type in ascending enum order, then level high to
	/// low. For example, a rarity 3 level 1 item comes before a rarity 2 level 10 item, and among
	/// equal rarity and option type, level 5 comes before level 2. List.Sort is unstable, so items
	/// tied on all three keys may swap between refreshes.
	/// </summary>
	public static void Sort(List<GearItem> list, eSortOrder order)
	{
		list.Sort(delegate(GearItem o1, GearItem o2)
		{
			if (o1.Rarity != o2.Rarity)
			{
				return o2.Rarity.CompareTo(o1.Rarity);
			}
			GearItemData gear = GameItemTable.Instance.GetGear(o1.id);
			GearItemData gear2 = GameItemTable.Instance.GetGear(o2.id);
			if (gear.mainOptionType != gear2.mainOptionType)
			{
				return gear.mainOptionType.CompareTo(gear2.mainOptionType);
			}
			return o2.level.CompareTo(o1.level);
		});
	}

	/// <summary>
	/// The mode flags must be set before OnRefresh, because initData branches on them. In sell
	/// mode, _isManagement is not assigned here and keeps its earlier value.
	/// </summary>
	public void OnEnterPanel(Intent it)
	{
		this._isSellPanelMenu = false;
		this._isDecompositionMenu = false;
		if (it.Contains("SELL_PANEL"))
		{
			this._rootSellPanel = (it["ROOT_PANEL"] as UIGearSellPanel);
			this._isDecompositionMenu = (bool)it["DECOMPOSITION_STATE"];
			this._isSellPanelMenu = true;
			// Both cost labels start at zero on entry, whatever the static totals hold.
			this._rootSellPanel.OnChangeSellCost(0L);
			this._rootSellPanel.OnChangeDecompositionCost(0L);
		}
		else
		{
			this._isManagement = (bool)it["IS_MANAGEMENT"];
			if (this._isManagement)
			{
				this._rootManagementPanel = (it["ROOT_PANEL"] as UIGearManagementPanel);
			}
			else
			{
				this._rootModifyPanel = (it["ROOT_PANEL"] as UIGearModifyPanel);
			}
		}
		// Holds one equip mark per slot index, with one entry more than defaultSubGloveSlotCount.
		// RefreshEquipObject indexes it by slotIdx.
		this.equipObjs = new GameObject[GameItemManager.defaultSubGloveSlotCount + 1];
		this.OnRefresh();
		this.scrollview.ResetPosition();
		this.ResetRaritySelectButton();
	}

	public void OnRefresh()
	{
		this.initData();
	}

	/// <summary>
	/// Clears the shared selection before rebuilding, so no stale item points at a row that may no
	/// longer exist.
	/// </summary>
	private void initData()
	{
		UIGearManagePanel.currentItem = null;
		if (this._isSellPanelMenu)
		{
			if (this._isDecompositionMenu)
			{
				this.RefreshDismantleGearItems();
			}
			else
			{
				this.RefreshSellGearItems();
			}
		}
		else
		{
			this.RefreshGearItems();
		}
	}

	/// <summary>
	/// The right view opens only if OnAutoScrollAndSelect found the sn in the current list and
	/// resolved it to an inventory item. Otherwise nothing opens.
	/// </summary>
	public void Select(long itemSn)
	{
		this.OnAutoScrollAndSelect(itemSn);
		if (UIGearManagePanel.currentItem != null && UIGearManagePanel.currentItem.sn == itemSn)
		{
			if (this._isManagement)
			{
				this._rootManagementPanel.RightView.Open(itemSn);
			}
			else
			{
				this._rootModifyPanel.RightView.Open(itemSn);
			}
		}
	}

	/// <summary>
	/// Does nothing for an sn that is not in gearItemIndices. For a listed item, it makes that item
	/// current, applies it to the player, and scrolls to its row.
	/// </summary>
	public void OnAutoScrollAndSelect(long findSn)
	{
		int i;
		float speedRatio = 8f;
		if (!this.FindIndex(findSn, out i))
		{
			return;
		}
		UIGearManagePanel.currentItem = MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(findSn);
		if (UIGearManagePanel.currentItem == null)
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, UIGearManagePanel.currentItem);
		this.scrollview.AutoScroll(i, speedRatio, null);
	}

	/// <summary>
	/// Fallback order: keep currentItem if the inventory still has it, otherwise use the main
	/// glove, otherwise use the first listed row. If all of these are null, no scroll happens.
	/// </summary>
	private void AutoSelect(bool scroll = true)
	{
		if (UIGearManagePanel.currentItem == null || MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(UIGearManagePanel.currentItem.sn) == null)
		{
			UIGearManagePanel.currentItem = MonoSingleton<GameItemManager>.instance.GetMainGlove();
			if (UIGearManagePanel.currentItem == null)
			{
				UIGearManagePanel.currentItem = this.GetGearItem(0);
			}
		}
		if (UIGearManagePanel.currentItem == null)
		{
			return;
		}
		if (scroll)
		{
			this.OnAutoScrollAndSelect(UIGearManagePanel.currentItem.sn);
		}
	}

	/// <summary>
	/// Returns null for any index outside the current list. OnScrolling relies on this to draw rows
	/// that hold no gear.
	/// </summary>
	private GearItem GetGearItem(int index)
	{
		if (this.gloveItems == null || index < 0 || index >= this.gloveItems.Length)
		{
			return null;
		}
		return MonoSingleton<GameItemManager>.instance.GetGearItemFromSn(this.gloveItems[index]);
	}

	/// <summary>
	/// Returns false before the first refresh, while gearItemIndices is still null.
	/// </summary>
	private bool FindIndex(long sn, out int index)
	{
		index = -1;
		return this.gearItemIndices != null && this.gearItemIndices.TryGetValue(sn, out index);
	}

	/// <summary>
	/// The scroll view calls this for each visible row it recycles. Rows are reused, so every
	/// branch must overwrite the row's look and any leftover selection or equip mark.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		bool flag = true;
		if (item == null || item.target == null)
		{
			return;
		}
		UIGearListItem component = item.GetComponent<UIGearListItem>();
		if (component == null)
		{
			return;
		}
		GearItem gearItem = this.GetGearItem(index);
		if (gearItem != null)
		{
			component.init(gearItem, base.gameObject, new Action<UIGearListItem>(this.OnListItemClick), 1m);
			// The select mark reflects membership in the list for the current mode. Comparing with
			// flag (true) is the same as Contains.
			if (this._isDecompositionMenu)
			{
				component.SetSelectMark(UIGearManagePanel._decompositionGearList.Contains(gearItem) == flag);
			}
			else
			{
				component.SetSelectMark(UIGearManagePanel._sellGearList.Contains(gearItem) == flag);
			}
		}
		else
		{
			// For a row with no gear, it offers the next inventory expansion priced from the
			// table, keyed by the current max count. If there is no next tier, it shows an empty
			// slot.
			InventoryCostItem nextItem = InventoryCostTable.Instance.GetNextItem(MonoSingleton<PCDataManager>.instance.InventoryMaxCount);
			if (nextItem != null)
			{
				component.initForInventoryExpansion(nextItem.Price, new Action<UIGearListItem>(this.OnInventoryExpansion));
			}
			else
			{
				component.initForDummySlot();
			}
			// A recycled row may still hold an equip mark from a gear row, so any mark parented to
			// it is hidden.
			this.SetDeactiveEquipMark(component.transform);
		}
		component.SetDragScrollView();
	}

	/// <summary>
	/// Ignored while the panel is hidden. The callback refuses a rarity that no listed item has: it
	/// shows a toast and turns the toggle back off, so the button never shows a selection that
	/// matches nothing.
	/// </summary>
	public void OnToggleSelectRarity(UIGearRaritySelectButton raritySelectButton)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		raritySelectButton.ToggleSelectRarity(delegate(UIToggle toggle, Rarity rarity)
		{
			bool flag = false;
			for (int i = 0; i < this.gloveItems.Length; i++)
			{
				if (this.GetGearItem(i).Rarity == (int)rarity)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				Toast toast = Toast.Create(StringTable.Instance.GetItem("FeedbackToast_UnSelectGrade"));
				toast.Show();
				raritySelectButton.SetToggle(false);
				return;
			}
			if (this._isDecompositionMenu)
			{
				this.SelectAllRarityForDismantle(rarity, toggle.value);
			}
			else
			{
				this.SelectAllRarityForSell(rarity, toggle.value);
			}
		});
	}

	/// <summary>
	/// Only items whose membership differs from select are changed, so the total is never counted
	/// twice. Example: two rarity-3 items, one already picked and worth 100 and one worth 50.
	/// Selecting rarity 3 adds only the second, raising the total by 50.
	/// </summary>
	private void SelectAllRarityForSell(Rarity rarity, bool select)
	{
		for (int i = 0; i < this.gloveItems.Length; i++)
		{
			GearItem gearItem = this.GetGearItem(i);
			if (gearItem.Rarity == (int)rarity)
			{
				if (UIGearManagePanel._sellGearList.Contains(gearItem) != select)
				{
					GearItemData gearItemData = GameItemTable.Instance.GetItemData(gearItem.id) as GearItemData;
					if (gearItemData != null)
					{
						if (select)
						{
							UIGearManagePanel._sellGearList.Add(gearItem);
							NotificationExtension.ResetNewItem(gearItem);
							UIGearManagePanel._sellCostGold += CommonLogicFunc.GetGloveSellCost(gearItem, gearItemData);
						}
						else
						{
							UIGearManagePanel._sellGearList.Remove(gearItem);
							UIGearManagePanel._sellCostGold -= CommonLogicFunc.GetGloveSellCost(gearItem, gearItemData);
						}
					}
				}
			}
		}
		// Restarts the scroll view so the visible rows redraw their select marks.
		this.scrollview.Initialization(this.gearList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
		if (this._rootSellPanel != null)
		{
			this._rootSellPanel.OnChangeSellCost(UIGearManagePanel._sellCostGold);
		}
	}

	/// <summary>
	/// Same flow as the sell version, but against the dismantle list and material total. Items
	/// whose data lookup fails are skipped and leave the total unchanged.
	/// </summary>
	private void SelectAllRarityForDismantle(Rarity rarity, bool select)
	{
		for (int i = 0; i < this.gloveItems.Length; i++)
		{
			GearItem gearItem = this.GetGearItem(i);
			if (gearItem.Rarity == (int)rarity)
			{
				if (UIGearManagePanel._decompositionGearList.Contains(gearItem) != select)
				{
					GearItemData gearItemData = GameItemTable.Instance.GetItemData(gearItem.id) as GearItemData;
					if (gearItemData != null)
					{
						if (select)
						{
							UIGearManagePanel._decompositionGearList.Add(gearItem);
							NotificationExtension.ResetNewItem(gearItem);
							UIGearManagePanel._decompositionCostOCoin += CommonLogicFunc.GetGearDismantleCount(gearItem, gearItemData);
						}
						else
						{
							UIGearManagePanel._decompositionGearList.Remove(gearItem);
							UIGearManagePanel._decompositionCostOCoin -= CommonLogicFunc.GetGearDismantleCount(gearItem, gearItemData);
						}
					}
				}
			}
		}
		this.scrollview.Initialization(this.gearList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
		if (this._rootSellPanel != null)
		{
			this._rootSellPanel.OnChangeDecompositionCost(UIGearManagePanel._decompositionCostOCoin);
		}
	}

	/// <summary>
	/// Turns every rarity toggle off without changing the lists or totals.
	/// </summary>
	public void ResetRaritySelectButton()
	{
		if (this.raritySelectButtons == null)
		{
			return;
		}
		for (int i = 0; i < this.raritySelectButtons.Length; i++)
		{
			if (this.raritySelectButtons[i] != null)
			{
				this.raritySelectButtons[i].SetToggle(false);
			}
		}
	}

	/// <summary>
	/// The button array is indexed by the rarity value. Deselecting any item always turns its
	/// rarity button off. Selecting turns it on only when every listed item of that rarity is
	/// picked: with three rarity-2 rows and two picked, it returns early, and picking the third
	/// turns the button on.
	/// </summary>
	private void UpdateRaritySelectButton(int rarity, bool select)
	{
		if (this.raritySelectButtons == null)
		{
			return;
		}
		if (this.raritySelectButtons.Length <= rarity || this.raritySelectButtons[rarity] == null)
		{
			return;
		}
		if (!select)
		{
			this.raritySelectButtons[rarity].SetToggle(false);
			return;
		}
		for (int i = 0; i < this.gloveItems.Length; i++)
		{
			GearItem gearItem = this.GetGearItem(i);
			if (gearItem.Rarity == rarity)
			{
				if (this._isDecompositionMenu)
				{
					if (!UIGearManagePanel._decompositionGearList.Contains(gearItem))
					{
						return;
					}
				}
				else if (!UIGearManagePanel._sellGearList.Contains(gearItem))
				{
					return;
				}
			}
		}
		this.raritySelectButtons[rarity].SetToggle(true);
	}

	/// <summary>
	/// Gear can be sold only if it is not equipped and its id differs from the constant-table
	/// default gear id. The id is compared as a double because the table stores doubles.
	/// </summary>
	private bool CheckSellPossible(GearItem gloveItem)
	{
		return !MonoSingleton<GameItemManager>.instance.IsEquip(gloveItem) && !(BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Items[ConstantsType.CT_DEFAULT_GEAR_ID] == (double)gloveItem.id);
	}

	/// <summary>
	/// Menu mode starts as glove. It is replaced by the management mode's menuMode if that mode is
	/// on, then by the modify mode's if that is on, so modify wins when both are on.
	/// </summary>
	public void RefreshGearItems()
	{
		List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.Gear);
		eMenuMode eMenuMode = eMenuMode.GLOVE_MODE;
		GearManagementMode gearManagementMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
		if (gearManagementMode.isOn && gearManagementMode != null)
		{
			eMenuMode = gearManagementMode.menuMode;
		}
		GearModifyMode gearModifyMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearModifyMode);
		if (gearModifyMode.isOn && gearModifyMode != null)
		{
			eMenuMode = gearModifyMode.menuMode;
		}
		this.gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				GearItemData gear = GameItemTable.Instance.GetGear(items[i].id);
				if (eMenuMode == eMenuMode.GLOVE_MODE)
				{
					// Glove mode lists four main option types. Outside management, only items
					// above rarity 1, or those with MULTIPLY_ATTACK, are listed.
					if (gear.mainOptionType == MainOptionType.MULTIPLY_ATTACK || gear.mainOptionType == MainOptionType.SCORE_NUMBER || gear.mainOptionType == MainOptionType.DROP_NUMBER || gear.mainOptionType == MainOptionType.COIN_NUMBER)
					{
						if (this._isManagement)
						{
							this.gearList.Add(items[i] as GearItem);
						}
						else if (gear.rarity > 1 || gear.mainOptionType == MainOptionType.MULTIPLY_ATTACK)
						{
							this.gearList.Add(items[i] as GearItem);
						}
					}
				}
				else if (eMenuMode == eMenuMode.ARMOR_MODE && (gear.mainOptionType == MainOptionType.MULTIPLY_HP || gear.mainOptionType == MainOptionType.HIT_POINT))
				{
					if (this._isManagement)
					{
						this.gearList.Add(items[i] as GearItem);
					}
					else if (gear.rarity > 1 || gear.mainOptionType == MainOptionType.MULTIPLY_ATTACK)
					{
						this.gearList.Add(items[i] as GearItem);
					}
				}
			}
		}
		eSortOrder eSortOrder = eSortOrder.GLOVE_ALL;
		if (this._isManagement)
		{
			eSortOrder = this._rootManagementPanel.currentSortOrder;
		}
		else
		{
			eSortOrder = this._rootModifyPanel.currentSortOrder;
		}
		UIGearManagePanel.Sort(this.gearList, eSortOrder);
		// gloveItems is the sn per row in display order, and gearItemIndices is its reverse. Both
		// are rebuilt here so they match the new sort. A repeated sn would map to its last row.
		this.gloveItems = new long[this.gearList.Count];
		this.gearItemIndices = new Dictionary<long, int>();
		for (int j = 0; j < this.gearList.Count; j++)
		{
			this.gloveItems[j] = this.gearList[j].sn;
			this.gearItemIndices[this.gearList[j].sn] = j;
		}
		int count = this.gearList.Count;
		if (this._isManagement)
		{
			this._rootManagementPanel.SetGearListCount(count);
		}
		else
		{
			this._rootModifyPanel.SetGearListCount(count);
		}
		// The row count is the filtered count. The parent panel gets the same number.
		this.scrollview.Initialization(count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
	}

	/// <summary>
	/// Lists only items whose main option type has the same integer value as type. The rarity rule
	/// outside management is the same as in the other overload.
	/// </summary>
	public void RefreshGearItems(eGearManagementType type)
	{
		List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.Gear);
		eMenuMode eMenuMode = eMenuMode.GLOVE_MODE;
		GearManagementMode gearManagementMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
		if (gearManagementMode.isOn && gearManagementMode != null)
		{
			eMenuMode = gearManagementMode.menuMode;
		}
		GearModifyMode gearModifyMode = (GearModifyMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearModifyMode);
		if (gearModifyMode.isOn && gearModifyMode != null)
		{
			eMenuMode = gearModifyMode.menuMode;
		}
		this.gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				GearItemData gear = GameItemTable.Instance.GetGear(items[i].id);
				if ((int)type == (int)gear.mainOptionType)
				{
					if (this._isManagement)
					{
						this.gearList.Add(items[i] as GearItem);
					}
					else if (gear.rarity > 1 || gear.mainOptionType == MainOptionType.MULTIPLY_ATTACK)
					{
						this.gearList.Add(items[i] as GearItem);
					}
				}
			}
		}
		eSortOrder eSortOrder = eSortOrder.GLOVE_ALL;
		if (this._isManagement)
		{
			eSortOrder = this._rootManagementPanel.currentSortOrder;
		}
		else
		{
			eSortOrder = this._rootModifyPanel.currentSortOrder;
		}
		UIGearManagePanel.Sort(this.gearList, eSortOrder);
		this.gloveItems = new long[this.gearList.Count];
		this.gearItemIndices = new Dictionary<long, int>();
		for (int j = 0; j < this.gearList.Count; j++)
		{
			this.gloveItems[j] = this.gearList[j].sn;
			this.gearItemIndices[this.gearList[j].sn] = j;
		}
		int count = this.gearList.Count;
		if (this._isManagement)
		{
			this._rootManagementPanel.SetGearListCount(count);
		}
		else
		{
			this._rootModifyPanel.SetGearListCount(count);
		}
		this.scrollview.Initialization(count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
	}

	/// <summary>
	/// Lists sellable gear of the six main option types, leaving out items flagged NotMaterial. The
	/// sort order on the sell panel is reset to GLOVE_ALL.
	/// </summary>
	public void RefreshSellGearItems()
	{
		List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.Gear);
		this.gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				GearItem gearItem = items[i] as GearItem;
				if (this.CheckSellPossible(gearItem))
				{
					GearItemData gear = GameItemTable.Instance.GetGear(items[i].id);
					if (gear.mainOptionType == MainOptionType.MULTIPLY_ATTACK || gear.mainOptionType == MainOptionType.SCORE_NUMBER || gear.mainOptionType == MainOptionType.DROP_NUMBER || gear.mainOptionType == MainOptionType.COIN_NUMBER || gear.mainOptionType == MainOptionType.MULTIPLY_HP || gear.mainOptionType == MainOptionType.HIT_POINT)
					{
						if (!(items[i] as GearItem).NotMaterial)
						{
							this.gearList.Add(items[i] as GearItem);
						}
					}
					this._rootSellPanel.currentSortOrder = eSortOrder.GLOVE_ALL;
				}
			}
		}
		UIGearManagePanel.Sort(this.gearList, this._rootSellPanel.currentSortOrder);
		this.gloveItems = new long[this.gearList.Count];
		this.gearItemIndices = new Dictionary<long, int>();
		for (int j = 0; j < this.gearList.Count; j++)
		{
			this.gloveItems[j] = this.gearList[j].sn;
			this.gearItemIndices[this.gearList[j].sn] = j;
		}
		int count = this.gearList.Count;
		this._rootSellPanel.SetSellGearListCount(count);
		this.scrollview.Initialization(count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
		// A non-null currentItem here means it was set after initData cleared it. The list jumps
		// back to the top and the selection is dropped.
		if (this.gearList.Count > 0 && UIGearManagePanel.currentItem != null)
		{
			this.scrollview.ResetFirstPosition();
			UIGearManagePanel.currentItem = null;
		}
	}

	/// <summary>
	/// Uses the same rules as the sell list. In addition, an item is listed only if at least one
	/// non-null option reports IsMaxRarity.
	/// </summary>
	public void RefreshDismantleGearItems()
	{
		List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.Gear);
		this.gearList.Clear();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] != null)
			{
				GearItem gearItem = items[i] as GearItem;
				if (this.CheckSellPossible(gearItem))
				{
					GearItemData gear = GameItemTable.Instance.GetGear(items[i].id);
					if (gear.mainOptionType == MainOptionType.MULTIPLY_ATTACK || gear.mainOptionType == MainOptionType.SCORE_NUMBER || gear.mainOptionType == MainOptionType.DROP_NUMBER || gear.mainOptionType == MainOptionType.COIN_NUMBER || gear.mainOptionType == MainOptionType.MULTIPLY_HP || gear.mainOptionType == MainOptionType.HIT_POINT)
					{
						if (!(items[i] as GearItem).NotMaterial)
						{
							foreach (GearOption current in (items[i] as GearItem).Options)
							{
								if (current != null)
								{
									if (current.IsMaxRarity)
									{
										this.gearList.Add(items[i] as GearItem);
										// Stops at the first qualifying option, so an item with
										// several max-rarity options is added once.
										break;
									}
								}
							}
						}
					}
					this._rootSellPanel.currentSortOrder = eSortOrder.GLOVE_ALL;
				}
			}
		}
		UIGearManagePanel.Sort(this.gearList, this._rootSellPanel.currentSortOrder);
		this.gloveItems = new long[this.gearList.Count];
		this.gearItemIndices = new Dictionary<long, int>();
		for (int j = 0; j < this.gearList.Count; j++)
		{
			this.gloveItems[j] = this.gearList[j].sn;
			this.gearItemIndices[this.gearList[j].sn] = j;
		}
		int count = this.gearList.Count;
		this._rootSellPanel.SetDismantleGearListCount(count);
		this.scrollview.Initialization(count, new UIRecyclingScrollView.OnChangeIndexCallback(this.OnScrolling));
		if (this.gearList.Count > 0 && UIGearManagePanel.currentItem != null)
		{
			this.scrollview.ResetFirstPosition();
			UIGearManagePanel.currentItem = null;
		}
	}

	/// <summary>
	/// Reuses the slot's existing mark by moving it under parent at local origin. Otherwise it
	/// creates one from the GloveEquipMark prefab. slotIdx must lie within equipObjs, which
	/// OnEnterPanel allocates.
	/// </summary>
	private void RefreshEquipObject(Transform parent, int slotIdx)
	{
		this.SetDeactiveEquipMark(parent);
		if (this.equipObjs != null && slotIdx < this.equipObjs.Length && this.equipObjs[slotIdx] != null)
		{
			this.equipObjs[slotIdx].SetActive(true);
			this.equipObjs[slotIdx].transform.parent = parent;
			this.equipObjs[slotIdx].transform.localPosition = Vector3.zero;
		}
		else
		{
			string prefabPath = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveEquipMark");
			this.equipObjs[slotIdx] = GameObjectUtils.AttatchObject(parent, prefabPath);
			this.equipObjs[slotIdx].GetComponent<UIGloveEquipMark>().Init(slotIdx, -1L);
		}
	}

	/// <summary>
	/// Hides only marks whose parent is targetObj. Marks under other rows stay as they are.
	/// </summary>
	private void SetDeactiveEquipMark(Transform targetObj)
	{
		if (this.equipObjs != null && this.equipObjs.Length > 0)
		{
			for (int i = 0; i < this.equipObjs.Length; i++)
			{
				if (!(this.equipObjs[i] == null))
				{
					if (this.equipObjs[i].transform.parent.Equals(targetObj))
					{
						this.equipObjs[i].SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// The purchase is handed to whichever parent panel opened this one in browse mode.
	/// </summary>
	public void OnInventoryExpansion(UIGearListItem clickObject)
	{
		if (this._isManagement)
		{
			this._rootManagementPanel.PurchaseInventory();
		}
		else
		{
			this._rootModifyPanel.PurchaseInventory();
		}
	}

	/// <summary>
	/// currentItem is set first because UpdateSelectGearItem reads it instead of the clicked row.
	/// In management mode, only weapon-type gear is applied to the player.
	/// </summary>
	public void OnListItemClick(UIGearListItem clickObject)
	{
		if (clickObject == null)
		{
			return;
		}
		UIGearManagePanel.currentItem = clickObject.Item;
		if (this._isSellPanelMenu)
		{
			this.UpdateSelectGearItem(clickObject);
		}
		else if (this._isManagement)
		{
			this._rootManagementPanel.RefreshNewIcon();
			this._rootManagementPanel.RightView.Open(clickObject.Item.sn);
			if (UIGearManagePanel.currentItem.GearType == GearItemType.WEAPON)
			{
				MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, UIGearManagePanel.currentItem);
			}
		}
		else
		{
			this._rootModifyPanel.RefreshNewIcon();
			this._rootModifyPanel.RightView.Open(clickObject.Item.sn);
		}
	}

	/// <summary>
	/// Applies the current selection to the player again.
	/// </summary>
	private void OnGloveManageQuit()
	{
		MonoSingleton<GameItemManager>.instance.ApplyGlove(GameManager.player, UIGearManagePanel.currentItem);
	}

	/// <summary>
	/// Toggles the current item in the list for the active mode and adjusts that mode's total by
	/// the item's value. Example: with a gold total of 300, picking an item worth 120 makes it 420,
	/// and clicking it again brings it back to 300. rarity holds 1 for picked and 0 for unpicked,
	/// not a rarity.
	/// </summary>
	private void UpdateSelectGearItem(UIGearListItem listItem)
	{
		GearItemData gearItemData = GameItemTable.Instance.GetItemData(listItem.Item.id) as GearItemData;
		if (gearItemData == null)
		{
			return;
		}
		if (this._isSellPanelMenu)
		{
			int rarity;
			if (this._isDecompositionMenu)
			{
				if (UIGearManagePanel._decompositionGearList.Contains(UIGearManagePanel.currentItem))
				{
					listItem.SetSelectMark(false);
					UIGearManagePanel._decompositionGearList.Remove(UIGearManagePanel.currentItem);
					UIGearManagePanel._decompositionCostOCoin -= CommonLogicFunc.GetGearDismantleCount(UIGearManagePanel.currentItem, gearItemData);
					rarity = 0;
				}
				else
				{
					listItem.SetSelectMark(true);
					UIGearManagePanel._decompositionGearList.Add(UIGearManagePanel.currentItem);
					UIGearManagePanel._decompositionCostOCoin += CommonLogicFunc.GetGearDismantleCount(UIGearManagePanel.currentItem, gearItemData);
					rarity = 1;
				}
			}
			else if (UIGearManagePanel._sellGearList.Contains(UIGearManagePanel.currentItem))
			{
				listItem.SetSelectMark(false);
				UIGearManagePanel._sellGearList.Remove(UIGearManagePanel.currentItem);
				UIGearManagePanel._sellCostGold -= CommonLogicFunc.GetGloveSellCost(UIGearManagePanel.currentItem, gearItemData);
				rarity = 0;
			}
			else
			{
				listItem.SetSelectMark(true);
				UIGearManagePanel._sellGearList.Add(UIGearManagePanel.currentItem);
				UIGearManagePanel._sellCostGold += CommonLogicFunc.GetGloveSellCost(UIGearManagePanel.currentItem, gearItemData);
				rarity = 1;
			}
			this.UpdateRaritySelectButton(UIGearManagePanel.currentItem.Rarity, rarity != 0);
		}
		// Both totals are pushed after every click, so each label always matches its static value.
		if (this._rootSellPanel != null)
		{
			this._rootSellPanel.OnChangeSellCost(UIGearManagePanel._sellCostGold);
			this._rootSellPanel.OnChangeDecompositionCost(UIGearManagePanel._decompositionCostOCoin);
		}
	}

	/// <summary>
	/// After rebuilding, it scrolls back to the item that was current before. That only works if
	/// something set currentItem again, because the rebuild itself does not clear it.
	/// </summary>
	public void OnRefreshGloveList()
	{
		this.RefreshGearItems();
		if (UIGearManagePanel.currentItem != null)
		{
			this.OnAutoScrollAndSelect(UIGearManagePanel.currentItem.sn);
		}
	}

	/// <summary>
	/// Rebuilds the browse list and returns the scroll view to its start.
	/// </summary>
	public void OnRefreshGearList()
	{
		this.RefreshGearItems();
		this.scrollview.ResetPosition();
	}

	[SerializeField]
	private UIRecyclingScrollView scrollview;

	[SerializeField]
	private UIGearRaritySelectButton[] raritySelectButtons;

	private List<GearItem> gearList = new List<GearItem>();

	private bool _isSellPanelMenu;

	/// <summary>
	/// Static, so picks persist across panel openings and instances until InitSellCost runs.
	/// </summary>
	private static List<GearItem> _sellGearList = new List<GearItem>();

	/// <summary>
	/// The running gold sum of GetGloveSellCost over _sellGearList.
	/// </summary>
	private static long _sellCostGold = 0L;

	private bool _isDecompositionMenu;

	private static List<GearItem> _decompositionGearList = new List<GearItem>();

	/// <summary>
	/// The running sum of GetGearDismantleCount over _decompositionGearList.
	/// </summary>
	private static long _decompositionCostOCoin = 0L;

	/// <summary>
	/// Equip marks reused per slot index and reparented onto rows as needed.
	/// </summary>
	private GameObject[] equipObjs;

	/// <summary>
	/// Each row's gear sn, in the same order as gearList.
	/// </summary>
	private long[] gloveItems;

	/// <summary>
	/// Maps sn to row index. It stays null until the first list refresh.
	/// </summary>
	private Dictionary<long, int> gearItemIndices;

	private bool _isManagement;

	private UIGearManagementPanel _rootManagementPanel;

	private UIGearModifyPanel _rootModifyPanel;

	private UIGearSellPanel _rootSellPanel;
}
