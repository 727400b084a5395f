/*
 * Runs the glove trade screen. The panel reads the target glove from the game context, lists the
 * owned gloves that may be given up for it, and lets the player pick one. It then shows the gold
 * price and a notice comparing the two gloves. The trade click asks for confirmation when the main
 * glove is one of the pair. The result callback may re-equip the default glove kit, opens the
 * result popup and makes the returned glove the new target.
 */
using System.Collections.Generic;
using Champion.UI;
using MaldivesUnity;
using Marlboro.Common;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UIGearExchangePanel : UIPanelActivity
{
	private GearItem curMaterial;

	private GearItem _curItem;

	private GearItemData curItemData;

	[SerializeField]
	protected UIGearListItem _exchangeTarget;

	[SerializeField]
	protected UIGearListItem _exchangeMaterial;

	[SerializeField]
	protected UIGearListItem _defaultMaterial;

	[SerializeField]
	protected UIScoringNaturalNumber _exchangePrice;

	[SerializeField]
	protected TCImageButton _tryBtn;

	[SerializeField]
	private UIRecyclingScrollView _scrollview;

	private List<GearItem> _materialGears;

	[SerializeField]
	private GameObject _notMaterialNotice;

	[SerializeField]
	private UILabel _notice;

	/// <summary>
	/// Setting the target also caches its table data, which the rarity filter and the notice logic
	/// read; a null value keeps the previous curItemData.
	/// </summary>
	private GearItem curItem
	{
		get
		{
			return _curItem;
		}
		set
		{
			_curItem = value;
			if (value != null)
			{
				curItemData = GameItemTable.Instance.GetItemData(value.id) as GearItemData;
			}
		}
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Intent context = MonoSingleton<GameManager>.instance.GetContext();
		if (context != null && context.Contains("TARGET_GEAR"))
		{
			curItem = context.GetValue<GearItem>("TARGET_GEAR");
		}
		_exchangeTarget.init(curItem, base.gameObject, false, 1m, true);
		// Each entry starts with no material chosen: the button is disabled, the material slot
		// hidden and the price shown as zero until a row is clicked.
		_tryBtn.isEnabled = false;
		curMaterial = null;
		_exchangeMaterial.gameObject.SetActive(false);
		_notice.text = StringTable.Instance.GetItem("Scene_GlovesConvert_ConvertGuide");
		RefreshGold(0);
		RefreshMaterialGearsData();
	}

	public void OnExchangeClick()
	{
		if (curMaterial == null)
		{
			return;
		}
		// Registered before the check so the manager can call this same click path again.
		MonoSingleton<GameItemManager>.instance.onExchangeReconfirm = OnExchangeClick;
		if (!MonoSingleton<GameItemManager>.instance.CheckGearExchange(curItem.sn, curMaterial.sn))
		{
			return;
		}
		// If either glove is the main glove, the request is sent only from the popup's confirm
		// callback; otherwise it goes out directly.
		if (MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == curMaterial.sn || MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == curItem.sn)
		{
			UIPopupUtil.ShowCommonPopup(StringTable.Instance.GetItem("Popup_EquipmentGlovesGuide_Title"), StringTable.Instance.GetItem("Popup_EquipmentGlovesGuide_Des"), true, delegate
			{
				MonoSingleton<GameItemManager>.instance.RequestGearExchange(curItem.sn, curMaterial.sn, ExchangeResult);
			}, null, null, null);
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestGearExchange(curItem.sn, curMaterial.sn, ExchangeResult);
	}

	private void ExchangeResult(Intent it)
	{
		if (it != null && it.Contains("EQUIP") && it.Contains("RESULT") && it.Contains("ITEM"))
		{
			bool flag = (bool)it["EQUIP"];
			bool flag2 = (bool)it["RESULT"];
			GearItem gearItem = it["ITEM"] as GearItem;
			// When the reply's EQUIP flag is set, the glove kit whose id is the
			// DEFAULT_GLOVE_KIT_ID constant is equipped, if the player owns one.
			if (flag)
			{
				int gloveKit = (int)((BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>)ConstantTable.Instance)[ConstantsType.DEFAULT_GLOVE_KIT_ID];
				GearItem gearItem2 = MonoSingleton<GameItemManager>.instance.GetGearItem(gloveKit);
				if (gearItem2 != null)
				{
					MonoSingleton<GameItemManager>.instance.RequestItemEquip(gearItem2.sn, 1, null);
				}
			}
			Intent intent = new Intent();
			intent["MAIN_GLOVE"] = curItem;
			intent["SUB_GLOVE"] = curMaterial;
			intent["RESULT_GEAR"] = gearItem;
			intent["EQUIP"] = flag;
			UIPopupUtil.ShowPopup("ExchangeResultPopup", intent, true);
			// The returned glove becomes the target, so a further trade starts from it; the button
			// stays off until another material is picked.
			curItem = gearItem;
			_tryBtn.isEnabled = false;
			_exchangeTarget.init(curItem, base.gameObject, false, 1m, true);
			curMaterial = null;
			_exchangeMaterial.gameObject.SetActive(false);
			RefreshMaterialGearsData();
		}
	}

	/// <summary>
	/// Reuses the list between calls. A glove is kept only when CheckCreatePossible passes and its
	/// type fits the mode: Armor in ARMOR_MODE, Weapon in EQUIP_MODE, none otherwise.
	/// </summary>
	private void RefreshMaterialGearsData()
	{
		if (_materialGears != null)
		{
			_materialGears.Clear();
		}
		else
		{
			_materialGears = new List<GearItem>();
		}
		List<GameItem> items = MaldivesInventory.GetItems(GameItemCategory.GLOVE);
		GearItemData gearItemData = null;
		GearManagementMode gearManagementMode = (GearManagementMode)MonoSingleton<GameModeManager>.instance.FindModeByType(GameType.GearManagementMode);
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] == null)
			{
				continue;
			}
			GearItem gearItem = (GearItem)items[i];
			if (CheckCreatePossible(gearItem))
			{
				gearItemData = MonoSingleton<GameItemManager>.instance.GetGearItemDataFromSn(gearItem.sn);
				if (gearManagementMode.menuMode == eMenuMode.ARMOR_MODE)
				{
					if (gearItemData.gearItemType == GearItemType.Armor)
					{
						_materialGears.Add(gearItem);
					}
				}
				else if (gearManagementMode.menuMode == eMenuMode.EQUIP_MODE && gearItemData.gearItemType == GearItemType.Weapon)
				{
					_materialGears.Add(gearItem);
				}
			}
		}
		// The sorted count drives the recycling scroll view, which calls OnScrolling per visible
		// row; the notice appears only when the list is empty.
		_materialGears.Sort(GameItemManager.Sort);
		_scrollview.Initialization(_materialGears.Count, OnScrolling);
		_notMaterialNotice.SetActive(_materialGears.Count > 0 ? false : true);
	}

	/// <summary>
	/// A glove qualifies only if it is not the target, not flagged NotMaterial, of the target's
	/// rarity (a rarity 3 target accepts only rarity 3), without the Combine bit in
	/// disableMaterial, not in a gear slot and not the main glove; missing data rejects it.
	/// </summary>
	private bool CheckCreatePossible(GearItem item)
	{
		if (item == null || curItem == null)
		{
			return false;
		}
		if (item.sn == curItem.sn)
		{
			return false;
		}
		if (item.NotMaterial)
		{
			return false;
		}
		GearItemData gearItemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
		if (gearItemData == null || curItemData == null)
		{
			return false;
		}
		if (gearItemData.rarity != curItemData.rarity)
		{
			return false;
		}
		if ((gearItemData.disableMaterial & (int)GearItemDisableMaterial.Combine) == (int)GearItemDisableMaterial.Combine)
		{
			return false;
		}
		if (MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(item.sn) != null)
		{
			return false;
		}
		if (MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == item.sn)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rows are recycled, so each call rebinds a row to the glove at index and adds the drag
	/// component only the first time a row object is seen.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		if (item == null || item.target == null)
		{
			return;
		}
		UIGearListItem component = item.target.GetComponent<UIGearListItem>();
		if (!(component == null))
		{
			GearItem gearItem = GetGearItem(index);
			if (gearItem != null)
			{
				component.init(gearItem, base.gameObject, true, 1m, true);
				if (component.gameObject.GetComponent<UIRecyclingDragScrollView>() == null)
				{
					component.gameObject.AddComponent<UIRecyclingDragScrollView>();
				}
			}
		}
	}

	private GearItem GetGearItem(int index)
	{
		if (_materialGears == null)
		{
			return null;
		}
		if (index < 0 || index >= _materialGears.Count)
		{
			return null;
		}
		return _materialGears[index];
	}

	/// <summary>
	/// The notice takes the first match in this order: same item id, same main option and brand,
	/// same brand only, same main option only, else none shared; two gloves of one brand with
	/// different main options get the BrandSame text.
	/// </summary>
	public void OnListItemClick(GameObject clickObject)
	{
		UIGearListItem component = clickObject.GetComponent<UIGearListItem>();
		if (!(component == null))
		{
			curMaterial = component.Item;
			_tryBtn.isEnabled = true;
			_exchangeMaterial.gameObject.SetActive(curMaterial != null);
			GearItemData gearItemData = GameItemTable.Instance.GetItemData(curItem.id) as GearItemData;
			GearItemData gearItemData2 = GameItemTable.Instance.GetItemData(curMaterial.id) as GearItemData;
			if (gearItemData != null && gearItemData2 != null)
			{
				int gold = CommonLogicFunc.CalcGearCombinePrice(curItem, curMaterial);
				RefreshGold(gold);
				_exchangeMaterial.init(curMaterial, base.gameObject, false, 1m, true);
				if (gearItemData.itemID == gearItemData2.itemID)
				{
					_notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_ItemSame");
				}
				else if (gearItemData.mainOptionType == gearItemData2.mainOptionType && gearItemData.brandtype == gearItemData2.brandtype)
				{
					_notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_TypeBrandSame");
				}
				else if (gearItemData.brandtype == gearItemData2.brandtype)
				{
					_notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_BrandSame");
				}
				else if (gearItemData.mainOptionType == gearItemData2.mainOptionType)
				{
					_notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_TypeSame");
				}
				else
				{
					_notice.text = StringTable.Instance.GetItem("Scene_EqiupTrade_ExchangeResult_Desc_UnSame");
				}
			}
		}
	}

	private void RefreshGold(int gold)
	{
		if (!(_exchangePrice == null))
		{
			_exchangePrice.Play(gold, 0.5f);
		}
	}
}
