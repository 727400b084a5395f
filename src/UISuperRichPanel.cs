/*
 * Drives the luxury-item screen. A category (house, vehicle or staff) is picked on entry or by a
 * tab click, and that category's table rows fill a recycling scroll view. The selected item's
 * details are shown with exactly one of the buy, equip or equipped controls. Select sets the tab,
 * picks a default item and calls OnRefreshItems, which rebinds the list and then calls UpdateInfo
 * and SetCurrentItemInfo; a list click changes currentItem and redraws the details. The action
 * button buys or equips through server packets, and each success callback updates PCDataManager
 * before calling OnRefreshItems, so ownership and equip state are redrawn from the new data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MaldivesUnity;
using MaldivesUnity.Core;
using MaldivesUnity.LitJson;
using MaldivesUnity.UI;

using Marlboro.Xml;
using Marlboro.GameCustomData;
using Marlboro.Tutorial;
using Marlboro.StringTable;
using Marlboro.SuperRich;

public class UISuperRichPanel : UITabPanelActivity
{
	[SerializeField]
	UILabelHelper _itemTitle;

	[SerializeField]
	UILabelHelper _itemDesc;

	[SerializeField]
	UITexture _itemTexture;

	[SerializeField]
	UILabelHelper _itemNumText;

	[SerializeField]
	UILabelHelper _itemBuffDesc;

	[SerializeField]
	UILabelHelper _itemPriceLabel;

	[SerializeField]
	GameObject _itemBuyButton;

	[SerializeField]
	GameObject _itemEquipButton;

	[SerializeField]
	GameObject _itemEquipedButton;

	[SerializeField]
	GameObject[] _buffIcons;

	// for House
	[SerializeField]
	UILabelHelper _itemBuffDescHouse;

	[SerializeField]
	UILabelHelper _itemRewardValue;

	[SerializeField]
	GameObject _infoHouse;

	[SerializeField]
	GameObject _infoNormal;

	[SerializeField]
	private UIRecyclingScrollView _scrollview;


	/// <summary>
	/// Item whose details are shown; it stays null when a category has no equipped item and no
	/// table rows.
	/// </summary>
	SuperRichData _currentItem;
	UISuperRichListItem _currentListItem;
	/// <summary>
	/// Rows of the category on display, in the same order as scroll-view indices.
	/// </summary>
	List<SuperRichData> _curItemList;

	/// <summary>
	/// Category on display; SetCurrentItemInfo reads it for the owned count, so OnRefreshItems
	/// updates it before redrawing the details.
	/// </summary>
	eSuperRichType _currentType;
	/// <summary>
	/// Id from the latest buy request, read back in that request's success callback.
	/// </summary>
	int _requestItemID;
	int _prevTab;

	public UISuperRichPanel() : base()
	{
	}

	private SuperRichData currentItem
	{
		get
		{
			return _currentItem;
		}
		set
		{
			_currentItem = value;
		}
	}

	/// <summary>
	/// Linear search by Id. It returns 0 for the first row, for no match and for a null list, so an
	/// unknown item scrolls to the top.
	/// </summary>
	private int GetItemIndex(int itemId)
	{
		if (_curItemList != null)
		{
			for (int index = 0; index < _curItemList.Count; ++index)
			{
				if (_curItemList[index].Id == itemId)
				{
					return index;
				}
			}
		}

		return 0;
	}


	/// <summary>
	/// Always starts on tab 0, then switches to the category passed in the navigation context under
	/// SuperRichType, defaulting to HOUSE.
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter();
		SetTab(0);

		_currentType = eSuperRichType.HOUSE;



		Intent context = GameManager.instance.GetContext();
		if (context != null && context.Contains("SuperRichType") == true)
		{
			_currentType = context.GetValue<eSuperRichType>("SuperRichType");
		}

		switch (_currentType)
		{
			// Any value other than VEHICLE or STAFF, including HOUSE, opens the house tab.
			default:
				OnClickHouse(this.gameObject);
				break;

			case eSuperRichType.VEHICLE:
				OnClickVehicle(this.gameObject);
				break;

			case eSuperRichType.STAFF:
				OnClickStaff(this.gameObject);
				break;
		}

		_scrollview.ResetPosition();
	}

	/// <summary>
	/// Fills the details area from currentItem and returns early when nothing is selected. The
	/// button state has three exclusive cases, checked in the order equipped, owned, neither, so an
	/// equipped item shows only the equipped marker even though it is also owned.
	/// </summary>
	void SetCurrentItemInfo()
	{
		if (currentItem == null)
		{
			return;
		}

		_itemTitle.DoRefresh(StringTable.instance.GetItem(currentItem.Name));
		_itemDesc.DoRefresh(StringTable.instance.GetItem(currentItem.Desc));
		_itemTexture.mainTexture = currentItem.GetResourceImage();

		_itemPriceLabel.DoRefresh(currentItem.PriceValue);

		// Shows the owned count against the number of rows in the category, e.g. 2 of 5 houses.
		_itemNumText.DoRefresh(PCDataManager.instance.GetRetainCount(_currentType), _curItemList.Count);

		// 이미 장착되어있으면 나머지 버튼 꺼버리기
		if (PCDataManager.instance.IsEquipSuperRich(currentItem.Id) == true)
		{
			_itemBuyButton.SetActive(false);
			_itemEquipButton.SetActive(false);
			_itemEquipedButton.SetActive(true);
		}
		// 구입은 있는데 아직 안뭑고있으면 장착 버튼 보여주기
		else if (PCDataManager.instance.IsOwnSuperRich(currentItem.Id) == true)
		{
			_itemBuyButton.SetActive(false);
			_itemEquipButton.SetActive(true);
			_itemEquipedButton.SetActive(false);
		}
		// 구입도 안했으면 buy 버튼
		else
		{
			_itemBuyButton.SetActive(true);
			_itemEquipButton.SetActive(false);
			_itemEquipedButton.SetActive(false);
		}


		// Only houses carry a reward value; for other categories this label is left untouched.
		if (currentItem.Category == eSuperRichType.HOUSE)
		{
			_itemRewardValue.DoRefresh(currentItem.RewardValue);
		}
	}

	/// <summary>
	/// Rebinds the list to the given category's table rows. The scroll view is moved to the first
	/// row, then the last, and finally to currentItem's index, so the list ends on the selected
	/// row. _currentType is updated before the details are redrawn.
	/// </summary>
	void OnRefreshItems(eSuperRichType menu = eSuperRichType.HOUSE)
	{
		_curItemList = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(menu);

		// The view calls OnScrolling for each row it binds.
		_scrollview.Initialization(_curItemList.Count, new UIRecyclingScrollView.OnChangeIndexCallback(OnScrolling));

		int index = 0;
		if (currentItem != null)
		{
			index = GetItemIndex(currentItem.Id);
		}

		_scrollview.MoveTo(0);
		_scrollview.MoveTo(_curItemList.Count - 1);
		_scrollview.MoveTo(index);

		_currentType = menu;

		UpdateInfo(menu);

		SetCurrentItemInfo();
	}


	/// <summary>
	/// Shows exactly one buff icon, chosen by the category's numeric value, so _buffIcons must hold
	/// one entry per category in enum order.
	/// </summary>
	void SetBuffIcon(eSuperRichType menu)
	{

		for (int i = 0; i < _buffIcons.Length; i++)
		{
			_buffIcons[i].SetActive(false);
		}

		_buffIcons[(int)menu].SetActive(true);
	}

	/// <summary>
	/// Houses use the separate _infoHouse layout with their own buff label; vehicles and staff
	/// share _infoNormal.
	/// </summary>
	void UpdateInfo(eSuperRichType menu)
	{
		SetBuffIcon(menu);

		if (menu == eSuperRichType.HOUSE)
		{
			_infoHouse.SetActive(true);
			_infoNormal.SetActive(false);

			_itemBuffDescHouse.DoRefresh(GetBuffDescString(menu));
		}
		else
		{
			_infoHouse.SetActive(false);
			_infoNormal.SetActive(true);

			_itemBuffDesc.DoRefresh(GetBuffDescString(menu));
		}
	}

	string GetBuffDescString(eSuperRichType menu)
	{
		switch (menu)
		{
			case eSuperRichType.HOUSE:
				return StringTable.instance.GetItem("Scene_SuperRich_House_Bonus");

			case eSuperRichType.VEHICLE:
				// The vehicle text embeds the configured time-reduction constant.
				return StringTable.instance.Format("Scene_SuperRich_Vehicle_Bonus", Constants.instance.SuperRich_Vehicle_ReduceTime);

			case eSuperRichType.STAFF:
				return StringTable.instance.GetItem("Scene_SuperRich_Staff_Bonus");
		}

		// Any other category gets an empty description.
		return string.Empty;
	}

	/// <summary>
	/// Called when the recycling view reuses a row for an index. It rebinds the row's data and
	/// recomputes the equipped, owned and selected state from current data, so state from the row's
	/// earlier use is overwritten.
	/// </summary>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		if (item == null || item.target == null)
		{
			return;
		}

		var listitem = item.GetComponent<UISuperRichListItem>();
		if (listitem == null)
		{
			return;
		}

		SuperRichData itemdata = _curItemList[index];

		bool isEquipedItem = PCDataManager.instance.IsEquipSuperRich(itemdata.Id);
		bool isOwnItem = PCDataManager.instance.IsOwnSuperRich(itemdata.Id);
		bool isSelected = (currentItem != null) && currentItem.Id == itemdata.Id;

		listitem.init(itemdata, isEquipedItem, isOwnItem, OnListItemClick);
		listitem.SetDragScrollView();

		listitem.Select(isSelected);
	}

	/// <summary>
	/// Makes the clicked row's data the current item, clears the highlight on every row the view
	/// holds, then redraws the details.
	/// </summary>
	public void OnListItemClick(UISuperRichListItem clickObject)
	{
		if (clickObject == null)
		{
			return;
		}

		_currentListItem = clickObject;
		currentItem = clickObject._itemData;

		// 전체 기존 컨트롤러를 비활성화 해준다.
		var items = _scrollview.Items;
		foreach (var i in items)
		{
			var controller = (UISuperRichListItem)i.GetComponent<UISuperRichListItem>();
			controller.Select(false);
		}

		SetCurrentItemInfo();

	}

	/// <summary>
	/// The equip request always sends all three slots: the item's own category gets its Id, and the
	/// other two keep their equipped Ids, or 0 when there is no equip data. E.g. equipping vehicle
	/// 12 while house 3 is equipped and no staff is equipped sends house 3, vehicle 12, staff 0.
	/// </summary>
	private void RequestItemEquip(SuperRichData item)
	{
		var equipData = PCDataManager.instance.GetEquipData();

		// 현재 장착정보 가져옴
		JsonData jsonData = new JsonData();

		int curHouse = equipData != null ? equipData.equipped_house_item_id : 0;
		int curVehicle = equipData != null ? equipData.equipped_vehicle_item_id : 0;
		int curStaff = equipData != null ? equipData.equipped_staff_item_id : 0;

		jsonData["EQUIP_HOUSE_ID"] = item.Category == eSuperRichType.HOUSE ? item.Id : curHouse;
		jsonData["EQUIP_VEHICLE_ID"] = item.Category == eSuperRichType.VEHICLE ? item.Id : curVehicle;
		jsonData["EQUIP_STAFF_ID"] = item.Category == eSuperRichType.STAFF ? item.Id : curStaff;

		MaldivesUnityController.Instance.SendPacket("SuperRich/RequestEquipSuperRichItem", jsonData,
			(MaldivesResult request_result, JsonData req, JsonData ack) =>
			{

				if (request_result.isSuccess)
				{
					// The slot layout from the reply is stored before the redraw so the buttons
					// reflect it.
					PCDataManager.instance.SetEquipInfo(JsonMapper.ToObject<SuperRichSlot>(ack["SUPERRICH_SLOT"].ToJson()));

					OnRefreshItems(_currentType);
				}
				else
				{
					if (request_result != null)
					{
						UIPopupShortcut.CreateServerRequestFailed(request_result);
					}
				}
			});
	}

	/// <summary>
	/// On success it replaces the owned list from the reply, redraws, refreshes the profile,
	/// records the purchase, opens the purchase screen with the item id, and finally equips the
	/// bought item.
	/// </summary>
	private void RequestBuyItem(int itemID)
	{
		var equipData = PCDataManager.instance.GetEquipData();

		JsonData jsonData = new JsonData();
		jsonData["BUY_ITEMID"] = itemID;
		
		_requestItemID = itemID;

		MaldivesUnityController.Instance.SendPacket("SuperRich/RequestButSuperRichItem", jsonData,
			(MaldivesResult request_result, JsonData req, JsonData ack) =>
			{
				if (request_result.isSuccess)
				{
					PCDataManager.instance.InitSuperRich(JsonMapper.ToObject<List<SuperRichInfo>>(ack["SUPERRICH_INFO"].ToJson()));

					OnRefreshItems(_currentType);

					PCDataManager.instance.RefreshProfile(ack, true);
					PCDataManager.instance.SetPurchaseData(_requestItemID);

					Intent intent = new Intent();
					SuperRichItemlNodeController.isDirty = true;
					intent.AddIntentData("SUPERRICH_ID", itemID);
					// The purchase screen reads SUPERRICH_ID from this context.
					GameManager.instance.Goto("SuperrichPurchaseMode", intent);

					// Only the id is at hand here, so the row is looked up again; the equip reply
					// causes a second refresh.
					var data = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.Get(itemID);
					if (data != null)
						RequestItemEquip(data);
				}
				else
				{
					UIPopupShortcut.CreateServerRequestFailed(request_result);
				}
			});
	}


	/// <summary>
	/// Prefers the item equipped in the category, then the first table row, else null.
	/// </summary>
	SuperRichData GetDefaulItem(eSuperRichType type)
	{
		SuperRichData item = PCDataManager.instance.GetEquipSuperRich(type);
		if (item == null)
		{
			var datas = BaseTable<int, SuperRichData, SuperRichContainer, SuperRichTable>.Instance.GetSuperRichData(type);
			if (datas != null && datas.Count > 0)
			{
				item = datas[0];
			}
		}

		return item;
	}


	/// <summary>
	/// The tab index is the category's numeric value. currentItem is set before OnRefreshItems so
	/// the list scrolls to it.
	/// </summary>
	void Select(eSuperRichType category)
	{
		SetTab((int)category);
		currentItem = GetDefaulItem(category);
		OnRefreshItems(category);
	}

	public void OnClickHouse(GameObject obj)
	{
		Select(eSuperRichType.HOUSE);
	}

	public void OnClickVehicle(GameObject obj)
	{
		Select(eSuperRichType.VEHICLE);

		// Only the vehicle and staff tabs trigger a tutorial check.
		MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(CheckTimingType.TAB_VEHICLE);

	}

	public void OnClickStaff(GameObject obj)
	{
		Select(eSuperRichType.STAFF);
		MonoSingleton<OutGameTutorialManager>.instance.PlayTutotial(CheckTimingType.TAB_STAFF);
	}

	/// <summary>
	/// Single action button. Owned items are equipped; other items are bought only after the coin
	/// check passes. Nothing happens when no item is selected.
	/// </summary>
	public void OnResponsiveButton()
	{
		if (currentItem == null)
		{
			return;
		}

		if (PCDataManager.instance.IsOwnSuperRich(currentItem.Id) == true)
		{
			RequestItemEquip(currentItem);
		}
		else
		{
			if (UIPopupShortcut.CheckSCoin(currentItem.PriceValue) == false)
			{
				return;
			}

			RequestBuyItem(currentItem.Id);
		}
	}
}
