/*
 * Runs the skill tree screen: category tabs, equip slots built from the skill table, and tree
 * items found among the children and keyed by skill id. Clicking a tree item opens the upgrade or
 * purchase popup. Equip, unequip, slot purchase and point reset requests go through SkillService,
 * and their success callbacks refresh tabs, slots and items from PCDataManager. When no slot is
 * free for a skill, the panel enters a slot-pick mode in which the next slot click equips the
 * selected skill. Backup and Restore carry the open tab and the selected skill id across leaving
 * and re-entering the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Marlboro.Xml;
using Marlboro;
using Marlboro.Rewards;
using Marlboro.StringTable;
using MaldivesUnity;
using Evdebex.Skill;
using Champion;
using Champion.UI;
using Champion.Game;
using Champion.Skill;

public class UISkillTreePanel : UIPanelActivity
{
	/// <summary>
	/// Stays null until CreateSkillSlot runs, then follows the table's slot order: the stance slot
	/// plus each slot marked as shown.
	/// </summary>
	protected List<UISkillTreeSlot> skillSlotList; 
	
	[SerializeField] protected Champion.UI.UISkillTreeTab[] tabItems;
	[SerializeField] protected UISkillTreeSlot stanceSkillSlot;

	[SerializeField] UIGrid skillGrid;
	[SerializeField] public UISkillDetailPopup _upgradePopup;
	[SerializeField] public UIPurchaseSkillPopup _purchasePopup;

	[SerializeField] GameObject _skillActionEffect;

	/// <summary>
	/// Slot-pick mode: set when OnSkillEquip finds no slot, and cleared through
	/// SetSelectSkillSlot(false).
	/// </summary>
	[HideInInspector] public bool isSelectSkillSlot = false;

	[SerializeField] GameObject _skillLevelUpEffect;
	public GameObject skillLevelUpEffect{ get { return _skillLevelUpEffect;}}
	
	[SerializeField] UIScrollView scrollView;

	/// <summary>
	/// Holds the open tab and the selected skill id, which is null when nothing was selected.
	/// </summary>
	class BackupData : IBackup
	{
		public SkillCategoryType tab;
		public int? skillID;
	}

	SkillCategoryType _curMenu = SkillCategoryType.NONE;
	UISkillTreeItem currentSkillTreeItem = null;
	/// <summary>
	/// Tree items keyed by skill_ID, filled once in Awake; lookups for ids with no item yield null.
	/// </summary>
	Dictionary<int, UISkillTreeItem> tableTreeItems;

	/// <summary>
	/// Deselect runs first so no stale popup stays open. Slots are created before they are
	/// refreshed because the refresh returns on a null list. ResetScroll is called again because
	/// ChoiceMenu only resets the scroll when the tab actually changes.
	/// </summary>
	public override void OnEnter ()
	{
		base.OnEnter ();
		
		Deselect ();

		CreateSkillSlot ();
		RefreshSkillSlot ();
		RefreshSkillList ();

		RefreshTabPoint();
		RefreshNewSkill ();
		RefreshTabNewSkill ();
		
		ChoiceMenu (SkillCategoryType.JAB);
		ResetScroll ();
	}
	
	void Awake ()
	{
		// Inactive children are included, so items under hidden tabs are found too; two items with
		// the same skill_ID make ToDictionary throw.
		var array = GetComponentsInChildren<UISkillTreeItem>(true);
		if (array != null) {
			tableTreeItems = array.ToDictionary(p => p.skill_ID, p => p);
		}
	}

	void OnDestroy()
	{
		PoolExtension.DestroyPool(PoolExtension.PoolName.SkillShop);
	}
	
	public override IBackup Backup ()
	{
		var backup = new BackupData ();
		backup.tab = _curMenu;
		if (currentSkillTreeItem != null) {
			backup.skillID = currentSkillTreeItem.skill_ID;
		}
		return backup;
	}
	
	/// <summary>
	/// The tab is restored first because a tab change deselects. The saved skill is then scrolled
	/// into view and clicked again; an id with no tree item passes null, which just leaves nothing
	/// selected.
	/// </summary>
	public override void Restore (IBackup backup)
	{
		var restore = backup as BackupData;
		if (restore == null) {
			return;
		}

		ChoiceMenu (restore.tab);
		if (restore.skillID != null) {
			int skillID = (int)restore.skillID;
			MoveSkillTreeItem (skillID);

			UnityEngine.GameObject selectGo = GetSelectGameObject (skillID);
			OnClickSkillTreeItem (selectGo);
		}
	}
	
	public void RefreshSkillList ()
	{
		if (tableTreeItems == null) {
			return;
		}
		foreach (UISkillTreeItem item in tableTreeItems.Values) {
			item.Refresh ();
		}
	}
	
	public GameObject GetSelectGameObject (int skillID)
	{
		UISkillTreeItem item = null;
		if (tableTreeItems != null) {
			tableTreeItems.TryGetValue (skillID, out item);
		}
		return item != null ? item.gameObject : null;
	}

	/// <summary>
	/// Every tab gets the new category even when it is unchanged. The selection and scroll are
	/// dropped only on a real change, so choosing the open tab again keeps the selected skill.
	/// </summary>
	public void ChoiceMenu (SkillCategoryType category)
	{
		var changed = _curMenu != category;
		_curMenu = category;
		if (tabItems != null) {
			foreach (var t in tabItems) {
				if (t == null) {
					continue;
				}
				t.SetSelected (category);
			}
		}
		if (changed) {
			Deselect ();
			ResetScroll ();
		}
	}
	
	/// <summary>
	/// Runs its body only once, while the list is null. The stance slot reuses the serialized scene
	/// slot, each other shown slot is instantiated from the prefab under the grid, and hidden slots
	/// are skipped.
	/// </summary>
	void CreateSkillSlot ()
	{
		if (skillSlotList == null) {
			skillSlotList = new List<UISkillTreeSlot> ();

			for (int slotIdx = 0; slotIdx < BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots.Count; slotIdx++) {
				var slot = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots [slotIdx];
				var slotUI = default(UISkillTreeSlot);
				if (slot.SlotIdx == SkillManager.StanceSlotIdx) {
					slotUI = stanceSkillSlot;
				} else if (slot.IsShow) {
					var part = MonoSingleton<Constants>.instance.GetPrefabPath (eUISourceType.UIITEM, "SkillTreeSlot");
					slotUI = GameObjectUtils.AttatchObject<UISkillTreeSlot> (skillGrid.transform, part);
				}
				if (slotUI == null) {
					continue;
				}
				slotUI.Init (slot.SlotIdx, this);
				skillSlotList.Add (slotUI);
			}
		}
	}
	
	public void RefreshSkillSlot ()
	{
		if (skillSlotList == null) {
			return; 
		}
		// Every slot receives the same unlock price, the price of the first purchasable slot, or 0
		// when none is left.
		int price = 0;
		var purchasableSlot = GetPurchasableSlot ();
		if (purchasableSlot != null) {
			price = purchasableSlot.Price;
		}
		foreach (var s in skillSlotList) {
			if (s == null) {
				continue;
			}
			s.Refresh ();
			s.SetUnlockPrice (price);
		}
	}

	/// <summary>
	/// Returns the first table slot, in table order, that has no entry in the current preset; it
	/// returns null when there is no preset or every slot is unlocked.
	/// </summary>
	SkillSlotItemData GetPurchasableSlot ()
	{
		var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
		if (preset != null) {
			foreach (var slot in BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots) {
				bool unlocked = preset.Get ((byte)slot.SlotIdx) != null;
				if (unlocked == false) {
					return slot;
				}
			}
		}
		return null;
	}
	
	public void SelectedSkillSlot (UISkillTreeSlot slot)
	{
		if (slot == null) {
			return;
		}

		var slotIndex = (byte)slot.slotIndex;
		// In pick mode a click on the stance slot is ignored and pick mode stays on.
		if (isSelectSkillSlot && slotIndex == SkillManager.StanceSlotIdx) {
			return;
		}

		// 스킬 슬롯이 선택된 상태에서 다른 슬롯이나 스킬을 선택하면
		// 스킬을 장착하고 선택 상태를 취소한다.
		// 락 상태거나 현재 선택된 스킬이 없으면 무시.
		if (isSelectSkillSlot && slot.isLock == false && currentSkillTreeItem != null) {
			// Equips the selected tree skill into the clicked slot unless the preset already has
			// it equipped. The method returns in every case, so pick mode is left only by the
			// success callback through OnSkillEquipChanged.
			var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
			int skillID = currentSkillTreeItem.skill_ID;
			if (preset != null && preset.IsEquipped (skillID) == false) {
				SkillService.EquipSkill (skillID, slotIndex, preset.presetIdx, (result, result_slot) => {
					if (result.isSuccess) {
						OnSkillEquipChanged ();
					} else {
						UIPopupShortcut.CreateServerRequestFailed (result);
					}
				});
			}
			return;
		}
		
		SetSelectSkillSlot (false);
		
		// The purchase popup always offers the first purchasable slot in table order, whichever
		// locked slot was clicked.
		if (slot.isLock) {
			var purchasableSlot = GetPurchasableSlot ();
			if (purchasableSlot != null) {
				UIPopupUtil.ShowSkillSlotPurchasePopup (purchasableSlot, OnPurchaseClick);
			}
			return;
		}
		// A filled slot switches to its skill's tab, scrolls to that skill and selects it as if
		// its tree item had been clicked.
		if (slot.SlotSkill != null) {
			SkillCategoryType catetgory = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.GetSkillItemData (slot.SlotSkill.Skill_ID).Category;
			ChoiceMenu (catetgory);
			
			MoveSkillTreeItem (slot.SlotSkill.Skill_ID);

			var selectGO = GetSelectGameObject (slot.SlotSkill.Skill_ID);
			OnClickSkillTreeItem (selectGO);
		}
	}

	void SetSelectSkillSlot (bool on)
	{
		isSelectSkillSlot = on;

		var slots = skillSlotList;
		if (slots == null) {
			return;
		}
		for (int i = 0; i < slots.Count; i++) {
			var s = slots [i];
			// A slot is highlighted as a target only while pick mode is on and the slot is neither
			// locked nor the stance slot.
			var selectable = !s.isLock && !s.stance && on;
			s.SetSelectable (selectable);
		}
	}

	public void OnPurchaseClick ()
	{
		// 살 수 있는 슬롯 없음.
		var purchaseSlot = GetPurchasableSlot ();
		if (purchaseSlot == null) {
			return;
		}
		
		bool isCash = RewardTypes.IsCash (purchaseSlot.PriceType);
		// The purchase request is sent only after the hard currency check accepts the price. On
		// success the panel is checked against Unity's destroyed-object null before the effect is
		// played and another popup is closed.
		ResourceShortage.CheckHardCurrency(purchaseSlot.Price, () =>
		{
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
			
			SkillService.PurchaseSlot ((byte)purchaseSlot.SlotIdx, (result) => {
				if (result.isSuccess == true && this != null) {
					NewSkillSlotEffect (purchaseSlot.SlotIdx, false);
					MonoSingleton<UIPopupManager>.instance.ClosePopup ();
				}
			});
		});
	}

	/// <summary>
	/// Plays the action effect on the matching slot if one exists, then refreshes all slots in any
	/// case so the new lock states and next price show.
	/// </summary>
	public void NewSkillSlotEffect (int slotIndex, bool isClanSkillSlot)
	{
		UISkillTreeSlot slot = null;
		if (skillSlotList != null) {
			slot = skillSlotList.Find (x => x.slotIndex == slotIndex);
		}
		if (slot != null) {
			GameObjectUtils.AttatchObject (slot.transform, _skillActionEffect);
		}
		RefreshSkillSlot ();
	}
	
	/// <summary>
	/// Button handlers for the five category tabs, each routed through ChoiceMenu.
	/// </summary>
	public void OnJabSkill ()
	{
		ChoiceMenu (SkillCategoryType.JAB);
	}
	
	public void OnHookSkill ()
	{
		ChoiceMenu (SkillCategoryType.HOOK);
	}
	
	public void OnUpperSkill ()
	{
		ChoiceMenu(SkillCategoryType.UPPERCUT);
	}
	
	public void OnSpecialSkill ()
	{
		ChoiceMenu(SkillCategoryType.SPECIAL);
	}
	
	public void OnStanceSkill ()
	{
		ChoiceMenu (SkillCategoryType.STANCE);
	}

	[System.Obsolete("폐기된 기능입니다.")]
	public void OnChangePreset()
	{
		HidePopup();
		
		RefreshSkillSlot ();
		RefreshSkillList();
	}
	
	void OnHelpBtnClick ()
	{
		UIPopupUtil.ShowHelpPopup (HelpPopupType.SkillShop, true);
	}

	void OnHelpPresetBtn ()
	{
		UIPopupUtil.ShowHelpPopup (HelpPopupType.SkillPreset, true);
	}

	/// <summary>
	/// Returns the first preset slot whose equipped skill shares the given equipID; slots holding
	/// ids missing from the table are passed over.
	/// </summary>
	SkillSlotItem FindSlotWithEquipID (int equipId)
	{
		var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
		if (preset != null) {
			foreach (SkillSlotItem slot in preset) {
				SkillItemData skillData = null;
				BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Items.TryGetValue ((int)slot.EquippedSkillId, out skillData);
				if ((skillData != null) && (skillData.equipID == equipId)) {
					return slot;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A slot counts as empty when its equipped id is not a skill in the table. The stance slot is
	/// skipped unless asked for.
	/// </summary>
	SkillSlotItem GetEmptySlot (bool includeStanceSlot = false)
	{
		var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
		if (preset != null) {
			foreach (SkillSlotItem slot in preset) {
				if (includeStanceSlot == false && slot.SlotIdx == SkillManager.StanceSlotIdx) {
					continue;
				}
				if (BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Exists ((int)slot.EquippedSkillId) == false) {
					return slot;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Walks the table's slot order and returns the first one present in the preset, skipping the
	/// stance slot by default.
	/// </summary>
	SkillSlotItem GetFirstSlot (bool includeStanceSlot = false)
	{
		var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
		var slots = BaseTable<int, SkillItemData, SkillContainer, SkillTable>.Instance.Slots;
		for (int slotIndex = 0; slotIndex < slots.Count; slotIndex++) {
			var slotIdx = (byte)slots [slotIndex].SlotIdx;
			if (includeStanceSlot == false && slotIdx == SkillManager.StanceSlotIdx) {
				continue;
			}

			var slot = preset.Get ((byte)slots [slotIndex].SlotIdx);
			if (slot != null) {
				return slot;
			}
		}
		return null;
	}

	/// <summary>
	/// Pick mode is cleared before the detail popup and every list are refreshed.
	/// </summary>
	void OnSkillEquipChanged ()
	{
		SetSelectSkillSlot (false);
		// SkillPreset이 설정된 스킬 중에 하나라도 바뀌면 호출된다.
		_upgradePopup.OnEquipChanged();
		RefreshUI ();
	}
	
	/// <summary>
	/// Toggles equipping: an equipped skill is removed from its slot, and any other skill goes to
	/// the slot FindSlotToEquip picks. When no slot is found, pick mode starts so the player
	/// chooses one.
	/// </summary>
	public void OnSkillEquip (BaseSkillItem skill)
	{
		if (skill == null) {
			return;
		}
		var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
		if (preset == null) {
			return;
		}

		bool isEquipped = preset.IsEquipped (skill.Skill_ID);
		if (isEquipped) {
			var slot = preset.Find (skill.Skill_ID);
			if (slot != null) {
				SkillService.UnEquipSkill (slot.SlotIdx, preset.presetIdx, (result, slot2) => {
					if (result.isSuccess) {
						OnSkillEquipChanged ();
					} else {
						UIPopupShortcut.CreateServerRequestFailed (result);
					}
				});
			}
		} else {
			var slot = FindSlotToEquip (skill);
			if (slot == null) {
				SetSelectSkillSlot (true);
				return;
			}
			SkillService.EquipSkill (skill.Skill_ID, slot.SlotIdx, preset.presetIdx, (result, slot2) => {
				if (result.isSuccess) {
					OnSkillEquipChanged ();
				} else {
					UIPopupShortcut.CreateServerRequestFailed (result);
				}
			});
		}
	}

	/// <summary>
	/// Search order: stance skills go to the stance slot. A restricted skill replaces the slot that
	/// holds a skill with the same equipID. Next comes the first empty non-stance slot. When none
	/// is empty and the preset has exactly 2 entries, the first non-stance slot is overwritten. A
	/// null result sends the caller into pick mode.
	/// </summary>
	SkillSlotItem FindSlotToEquip (BaseSkillItem skill)
	{
		var preset = MonoSingleton<PCDataManager>.instance.GetSkillPreset ();
		SkillSlotItem slot = null;
		if (skill.Skill_ID.IsStanceSkill()) {
			return preset.Get ((byte)SkillManager.StanceSlotIdx);
		}
		if (skill.data.equipRestricted) {
			slot = FindSlotWithEquipID (skill.data.equipID);
			if (slot != null) {
				return slot;
			}
		}
		slot = GetEmptySlot ();
		if (slot == null && preset.Count == 2) {
			slot = GetFirstSlot ();
		}
		
		return slot;
	}
	
	/// <summary>
	/// Full refresh used after any equip change.
	/// </summary>
	public void RefreshUI ()
	{
		RefreshTabPoint ();
		RefreshSkillSlot ();
		RefreshSkillList ();
		RefreshNewSkill ();
		RefreshTabNewSkill ();
	}
	
	public void RefreshTabPoint ()
	{
		if (tabItems == null) {
			return;
		}
		foreach (var t in tabItems) {
			if (t == null) {
				continue;
			}
			int totalUsePoint = GetTabUsePoint(t.Category);				 
			t.SetPoint(totalUsePoint);
		}
	}
	
	/// <summary>
	/// Adds the purchase price of each owned skill in the category plus the upgrade price of every
	/// ability level reached. Example: an owned skill costing 3 with AbilityLevel_1 = 2 and upgrade
	/// prices 1 and 2 gives 3 + 1 + 2 = 6. Level counts are read for any skill GetSkill returns,
	/// owned or not.
	/// </summary>
	public int GetTabUsePoint(SkillCategoryType category)
	{
		int totalUsePoint = 0;			
		foreach (SkillItemData data in BaseTable<int,SkillItemData, SkillContainer, SkillTable>.Items.Values) {
			if (data.Category != category) {
				continue;
			}

			bool own = MonoSingleton<PCDataManager>.instance.IsOwnSkill (data.Skill_ID);
			if(own)
			{
				totalUsePoint += data.PurchasePriceValue;
			}
			
			var skill = MonoSingleton<PCDataManager>.instance.GetSkill (data.Skill_ID);
			if (skill != null) {
				for (int i = 0; i < skill.AbilityLevel_1; i++) {
					totalUsePoint += data.Ability_01 [i].UpgradePriceValue;
				}
				for (int i = 0; i < skill.AbilityLevel_2; i++) {
					totalUsePoint += data.Ability_02 [i].UpgradePriceValue;
				}
				for (int i = 0; i < skill.AbilityLevel_3; i++) {
					totalUsePoint += data.Ability_03 [i].UpgradePriceValue;
				}
			}
		}
		return totalUsePoint;
	}
	
	public void RefreshNewSkill ()
	{
		if (tableTreeItems == null) {
			return;
		}
		foreach (var item in tableTreeItems.Values) {
			if (item != null) {
				item.RefreshNewIcon ();
			}
		}
	}
	
	public void RefreshTabNewSkill ()
	{
		if(tabItems == null)
			return;

		foreach(var tab in tabItems){
			if (tab == null) {
				continue;
			}
			tab.RefreshNewIcon ();
		}
	}

	/// <summary>
	/// Refreshes only the new-skill icon of the tab that matches the category.
	/// </summary>
	public void RefreshTabNewSkill (SkillCategoryType category)
	{
		if(tabItems == null)
			return;

		foreach (var tab in tabItems) {
			if (tab == null || tab.Category != category) {
				continue;
			}
			tab.RefreshNewIcon ();
		}
	}

	/// <summary>
	/// Closing the detail popup also leaves pick mode.
	/// </summary>
	public void OnDetailPopupExit ()
	{
		SetSelectSkillSlot (false);
	}
	
	/// <summary>
	/// Button handlers for the per-tab reset buttons, each opening the reset confirmation for its
	/// category.
	/// </summary>
	public void OnJabResetPoint ()
	{
		OnResetPopup (SkillCategoryType.JAB);
	}
	
	public void OnHookResetPoint ()
	{
		OnResetPopup (SkillCategoryType.HOOK);
	}
	
	public void OnUpperResetPoint ()
	{
		OnResetPopup (SkillCategoryType.UPPERCUT);
	}
	
	public void OnSpecialResetPoint ()
	{
		OnResetPopup (SkillCategoryType.SPECIAL);
	}
	
	public void OnStanceResetPoint ()
	{
		OnResetPopup (SkillCategoryType.STANCE);
	}
	
	/// <summary>
	/// Safe to call with nothing selected; it always hides both popups.
	/// </summary>
	public void Deselect ()
	{
		if (currentSkillTreeItem != null) {
			currentSkillTreeItem.OnDeselectItem ();
		}
		currentSkillTreeItem = null;
		HidePopup ();
	}
	
	/// <summary>
	/// A different item, or null, first deselects the old one; clicking the same item again
	/// re-opens its popup. The new flag is read before the popup opens and the item is selected, so
	/// the tab icons are refreshed whenever the skill was new at click time.
	/// </summary>
	public void OnClickSkillTreeItem (UnityEngine.GameObject go)
	{
		UISkillTreeItem item = go != null ? go.GetComponent<UISkillTreeItem>() : null;
		if (currentSkillTreeItem != item) {
			Deselect ();
		}
		
		currentSkillTreeItem = item;
		if (currentSkillTreeItem != null) {
			var isNew = currentSkillTreeItem.skill_ID.IsNewSkill();
			ShowPopup (currentSkillTreeItem.skill_ID);
			currentSkillTreeItem.OnSelectItem ();
			if (isNew) {
				RefreshTabNewSkill ();
			}
		}
	}
	
	/// <summary>
	/// An owned and unlocked skill shows the upgrade popup with effect data. An owned but locked
	/// skill, or one not owned, shows the purchase popup. The other popup is hidden first, and the
	/// shown one receives the skill id and this panel.
	/// </summary>
	void ShowPopup (int skillId)
	{
		Intent popupData = new Intent ();
		Champion.UI.UISkillPopupBase hidePopup = null;
		Champion.UI.UISkillPopupBase showPopup = null;

		bool isOwnSkill = MonoSingleton<PCDataManager>.instance.IsOwnSkill (skillId);
		
		if (isOwnSkill == true) {
			bool isUnlockSkill = MonoSingleton<PCDataManager>.instance.IsUnlockSkill (skillId);
								
			if(isUnlockSkill == true)
			{
				popupData ["EFFECT_PLAY"] = false;
				popupData ["EFFECT_POSITION"] = this.gameObject;

				hidePopup = _purchasePopup;
				showPopup = _upgradePopup;
			}
			else
			{
				hidePopup = _upgradePopup;
				showPopup = _purchasePopup;
			}
		} else {
			hidePopup = _upgradePopup;
			showPopup = _purchasePopup;
		}
		
		if (hidePopup != null) {
			hidePopup.gameObject.SetActive (false);
		}
		
		if (showPopup != null) {
			popupData ["SKILL_ID"] = skillId;
			popupData ["SKILL_TREE_PANEL"] = this;
			
			showPopup.gameObject.SetActive (true);
			showPopup.OnCreate (popupData);
		}
	}
	
	void HidePopup ()
	{
		if (_upgradePopup != null) {
			_upgradePopup.gameObject.SetActive (false);
		}
		if (_purchasePopup != null) {
			_purchasePopup.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Builds the localized title and a description filled with the category's tab name. Confirming
	/// runs the hard currency check for the reset cost, closes the popup, then sends the reset
	/// request.
	/// </summary>
	void OnResetPopup(SkillCategoryType category)				 
	{
		HidePopup ();
		
		string title = BaseTable<LangId, Dictionary<string,string>, StringContainer, StringTable>.Instance.GetItem("Popup_Skill_Management_Reset_Title");
		string textFormat = "Popup_Skill_Management_Reset_Desc";
		string categoryKey = string.Empty;
		switch(category)
		{
		case SkillCategoryType.JAB:
			categoryKey = "Scene_Skill_Management_TabBtn_Jab";
			break;
		case SkillCategoryType.HOOK:
			categoryKey = "Scene_Skill_Management_TabBtn_Hook";
			break;
		case SkillCategoryType.UPPERCUT :
			categoryKey = "Scene_Skill_Management_TabBtn_Uppercut";
			break;
		case SkillCategoryType.SPECIAL:
			categoryKey = "Scene_Skill_Management_TabBtn_Special";
			break;
		case SkillCategoryType.STANCE:
			categoryKey = "Scene_Skill_Management_TabBtn_Stance";
			break;
		}
		
		var text = BaseTable<LangId, Dictionary<string,string>, StringContainer, StringTable>.Instance.Format(textFormat, new object[] { BaseTable<LangId, Dictionary<string,string>, StringContainer, StringTable>.Instance.GetItem(categoryKey) });
		
		var cashString = MonoSingleton<Constants>.instance.ResetSkillPointString;
		var okString = BaseTable<LangId, Dictionary<string,string>, StringContainer, StringTable>.Instance.GetItem("Scene_Skill_Management_Btn_Reset");
		
		UIPopupUtil.ShowCommonCostPopup(title, text, cashString, "C", okString, () => {
			ResourceShortage.CheckHardCurrency(MonoSingleton<Constants>.instance.ResetSkillPoint, () => {
				MonoSingleton<UIPopupManager>.instance.ClosePopup ();
				OnResetPoint (category);
			});
		}, false, null);
	}
	
	void OnResetPoint (SkillCategoryType category)
	{
		// On success each skill of the category whose parent id is not in the table is marked as
		// newly unlocked, and every other one has its new flag cleared. Slots, items and points
		// are then refreshed, and only this category's tab icon.
		SkillService.RequestResetSkillPoint ((int)category, (result) => {
			if (result.isSuccess) {
				foreach (SkillItemData data in BaseTable<int, SkillItemData,SkillContainer, SkillTable >.Items.Values) {
					if (data.Category != category) {
						continue;
					}
					if(BaseTable<int, SkillItemData,SkillContainer, SkillTable >.Items.ContainsKey(data.Parent_Skill_ID) == false) {
						data.Skill_ID.SetUnlockNewSkill();
					} else {
						data.Skill_ID.ResetNewSkill();
					}
				}
				RefreshSkillSlot ();
				RefreshSkillList ();
				RefreshTabPoint ();
				RefreshNewSkill ();
				RefreshTabNewSkill (category);
			} else {
				UIPopupShortcut.CreateServerRequestFailed (result);
			}
		});
	}
	
	/// <summary>
	/// Scrolls the tree so the given skill's item is in view, if it has an item with a scroll
	/// button.
	/// </summary>
	void MoveSkillTreeItem (int skill_ID)
	{
		UISkillTreeItem item = null;
		if (tableTreeItems != null) {
			tableTreeItems.TryGetValue (skill_ID, out item);
		}
		if (item != null) {
			var scrollBtn = item.GetComponent<UIScrollButton> ();
			if (scrollBtn != null) {
				scrollBtn.SetRatio (item.transform);
			}
		}
	}
	
	public void OnSkillTipButton()
	{
		// The log reports the first four slots as -1 when locked, 0 when empty, or the equipped
		// skill id, so skillSlotList must hold at least four entries here.
		Intent data = new Intent();
		data["POPUP_TYPE"] = CommonImagePopupType.CANCEL;
		UIPopupUtil.ShowPopup("SkillTipPopup", data, true);
		
		//유저 행동 로그 수집
		LogManager.instance.UserAction(LogBase.ActionName.SKILL_HELP
			                               , MonoSingleton<PCDataManager>.instance.level.ToString()
			                               , MonoSingleton<PCDataManager>.instance.MEMBER_IDX.ToString() 
			                               , MonoSingleton<PCDataManager>.instance.LeaderScore.ToString()
			                               , skillSlotList[0].isLock == true ? (-1).ToString() : skillSlotList[0].SlotSkill == null ? (0).ToString() : skillSlotList[0].SlotSkill.Skill_ID.ToString()
			                               , skillSlotList[1].isLock == true ? (-1).ToString() : skillSlotList[1].SlotSkill == null ? (0).ToString() : skillSlotList[1].SlotSkill.Skill_ID.ToString()
			                               , skillSlotList[2].isLock == true ? (-1).ToString() : skillSlotList[2].SlotSkill == null ? (0).ToString() : skillSlotList[2].SlotSkill.Skill_ID.ToString()
			                               , skillSlotList[3].isLock == true ? (-1).ToString() : skillSlotList[3].SlotSkill == null ? (0).ToString() : skillSlotList[3].SlotSkill.Skill_ID.ToString()
			                               , MonoSingleton<PCDataManager>.instance.SkillPoint.ToString()
			                               , MonoSingleton<SkillManager>.instance.GetUseSkillPoint().ToString()
		                               );
	}

	/// <summary>
	/// Does nothing when no scroll view is assigned.
	/// </summary>
	public void ResetScroll()
	{
		if(scrollView != null)
		{
			scrollView.ResetPosition();
		}
	}
	
}
