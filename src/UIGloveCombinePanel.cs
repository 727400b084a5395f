/*
 * Lets the player pick a second glove as material to combine into the current glove (curItem),
 * then sends the combine request and shows the result. OnEnterPanel resets the labels, disables
 * the try button and rebuilds _stuffGloves by filtering the gear inventory through
 * CheckCreatePossible, then hands the count to the recycling scroll view, which fills rows through
 * OnScrolling. A row click stores the material in CurStuff and shows its rarity-up rate and the
 * price. OnCombineClick checks the pair with GameItemManager, asks for confirmation when the main
 * glove is involved, and CombineResult shows the result popup and makes the result the new
 * curItem.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using MaldivesUnity;
using Marlboro.Xml;
using Marlboro.StringTable;
using Marlboro.Constants;
using Marlboro.GameItem;
using Marlboro.Common;

public class UIGloveCombinePanel : UITabActivity
{
	[SerializeField]
	protected UIGloveListItem	CombineTarget;

	[SerializeField]
	protected UIGloveListItem	CombineStuff;

	[SerializeField]
	protected UIGloveListItem	DefaultStuff;

	[SerializeField]
	protected UILabel			CombineButton;

	[SerializeField]
	protected UILabel			Notice;

	[SerializeField]
	protected UILabel 			PanelTitle;

	[SerializeField]
	protected TCImageButton 	tryBtn;

	[SerializeField]
	protected UILabel 			_successRateGuide;
	[SerializeField]
	protected UILabel 			_successRate;

	[SerializeField]
	private UILabelHelper 		_defaultGuideText;

	/// <summary>
	/// The chosen material; it stays null until a row is clicked, is not cleared when the panel
	/// is re-entered, and is cleared when a combine finishes.
	/// </summary>
	private GearItem 			CurStuff;
	private GearItem 			_CurItem;
	private GearItemData 		curItemData;

	/// <summary>
	/// 선택한 글러브 표시
	/// </summary>
	private GameObject 			outLineObj;

	/// <summary>
	/// 합성 재료 리스트를 보여주는 스크롤뷰
	/// </summary>
	[SerializeField]
	private UIRecyclingScrollView _scrollview;

	private List<GearItem> _stuffGloves; // 리스트 스크롤 뷰에 사용 됩니다.

	/// <summary>
	/// The setter also caches the table data in curItemData, which CheckCreatePossible compares
	/// against; assigning null leaves the previous curItemData in place.
	/// </summary>
	private GearItem curItem
	{
		get {
			return _CurItem;
		}
		set {
			_CurItem = value;

			if(null != value) {
				curItemData = GameItemTable.Instance.GetItemData(value.id) as GearItemData;
			}
		}
	}

	public override void OnEnterPanel()
	{
		curItem = GloveCombineMode.targetItem;
		// 합성 성공율 가이드
		_successRateGuide.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_Gloves_ConvertSuccessRate_Guide");

		//set btn text
		tryBtn.isEnabled = false;

		CombineButton.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Common_Hyphen");

		// Because CurStuff outlives the panel, the material slot stays visible on re-entry if a
		// material was picked earlier.
		CombineStuff.gameObject.SetActive(CurStuff != null);
		CombineStuff.Reset();

		Notice.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesConvert_ConvertGuide");

		PanelTitle.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Scene_GlovesConvert_SceneDes");

		CombineTarget.Init(gameObject, curItem);
		DefaultStuff.Init(gameObject, curItem);

		// The rate shows 0 until a material is chosen.
		SetRateText(0);

		// The list must be rebuilt before the scroll view is initialised, because its count is
		// passed in and the guide text below also reads it.
		RefreshStuffGlovesData();
		RefreshStuffList();

		_defaultGuideText.gameObject.SetActive(_stuffGloves.Count <= 0);
	}

	public override void OnLeavePanel()
	{

	}

	public override void OnClose()
	{

	}

	#region Recycling ListView
	/// <summary>
	/// 스크롤뷰 초기화 합니다.
	/// </summary>
	private void RefreshStuffList()
	{
		// The scroll view calls OnScrolling for each visible row, with an index into _stuffGloves.
		_scrollview.Initialization(_stuffGloves.Count, OnScrolling);
	}

	/// <summary>
	/// 스크롤뷰 콜백.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="index">Index.</param>
	private void OnScrolling(UIRecyclingListItem item, int index)
	{
		if(null == item || null == item.target) {
			return;
		}

		UIGloveShopListItem target = item.target.GetComponent<UIGloveShopListItem>();
		if(null == target)
		{
			return;
		}

		GearItem gearItem = GetGearItem(index);

		if(null == gearItem)
		{
			return;
		}

		// Rows are recycled, so the drag helper is added only the first time a row object is
		// filled.
		target.init(gearItem, gameObject, true);

		if(null == target.gameObject.GetComponent<UIRecyclingDragScrollView>())
		{
			// 스크롤뷰 안에서 터치를 드래그 하기 위한 스크립트
			target.gameObject.AddComponent<UIRecyclingDragScrollView>();
		}

		// Set Item Outline.
		if(null != CurStuff && CurStuff.sn == gearItem.sn)
		{
			// A single outline object marks the chosen material; it is moved to whichever row
			// currently shows that glove.
			RefreshOutLineObject(target.transform);
		}
		else if(null != outLineObj && target.transform.Equals(outLineObj.transform.parent))
		{
			// A recycled row that held the outline but now shows another glove hides it.
			outLineObj.SetActive(false);
		}
	}

	/// <summary>
	/// 아웃라인 오브젝트 갱신
	/// </summary>
	/// <param name="parent">Parent.</param>
	private void RefreshOutLineObject(Transform parent)
	{
		// The outline prefab is created on first use; later calls reparent it and reset it to the
		// row's local origin.
		if(null != outLineObj)
		{
			outLineObj.SetActive(true);
			outLineObj.transform.parent 		= parent;
			outLineObj.transform.localPosition 	= Vector3.zero;
		}
		else
		{
			string path = MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, "GloveOutline");
			outLineObj = GameObjectUtils.AttatchObject(parent, path);
		}
	}
	#endregion // Recycling ListView

	#region Recycling Data Init
	/// <summary>
	/// The list object is reused and cleared; only gloves that pass CheckCreatePossible are kept,
	/// sorted with GameItemManager.Sort.
	/// </summary>
	private void RefreshStuffGlovesData()
	{
		if(null != _stuffGloves)
		{
			_stuffGloves.Clear();
		}
		else
		{
			_stuffGloves = new List<GearItem>();
		}

		List<GameItem> inventoryGloves = MaldivesInventory.GetItems(GameItemCategory.GEAR);
		for(int i = 0; i < inventoryGloves.Count; i++)
		{
			if(null == inventoryGloves[i]) {
				continue;
			}

			// The explicit cast throws InvalidCastException if a GEAR-category item is not a
			// GearItem.
			GearItem item = (GearItem)inventoryGloves[i];

			if(!CheckCreatePossible(item)) {
				continue;
			}

			_stuffGloves.Add(item);
		}

		_stuffGloves.Sort(GameItemManager.Sort);
	}

	private GearItem GetGearItem(int index)
	{
		// An out-of-range index gives null, so OnScrolling leaves that row untouched.
		if(null == _stuffGloves || index < 0 || index >= _stuffGloves.Count)
		{
			return null;
		}

		return _stuffGloves[index];
	}

	//合成材料にしていいか調べる
	private bool CheckCreatePossible(GearItem item)
	{
		// While curItem is null every glove is rejected, so the list and the scroll view are
		// empty.
		if (item == null || curItem == null) { return false; }

		//自分自身を材料に使用しないか
		if (item.sn == curItem.sn) { return false; }

		//グローブ以外を含めないように
		if (item.NotMaterial) { return false; }

		//ハンド以外を含めないように
		GearItemData data = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
		if(null == data || null == curItemData) { return false; }

		//レベルが同じ条件
		if (curItem.level != item.level) { return false; }

		//レアリティが同じ条件
		if (data.rarity != curItemData.rarity) { return false; }

		//合成材料に含めないフラグ
		if (((int)data.disableMaterial & 4) == 4) { return false; }

		// Gloves placed in a gear slot are excluded.
		if (MonoSingleton<GameItemManager>.instance.GetGearSlotItemFromSn(item.sn) != null)
		{
			return false;
		}

		//メインで装備している場合は素材に選択できない
		if(MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == item.sn)
		{
			return false;
		}

		//限界突破上昇するベースはNG
		if(CommonLogicFunc.GetCurrentLimitBreakCount(item) == CommonLogicFunc.LimitBreakCount)
		{
			// A glove is also rejected when its limit-break count equals
			// CommonLogicFunc.LimitBreakCount.
			return false;
		}

		// To be accepted, a glove must be a different serial with the same level and rarity, not
		// be flagged, and not be slotted or the main glove.
		return true;
	}
	#endregion // Recycling Data Init

	#region Recycling ListView Button Action
	public void OnListItemClick(GameObject clickObject)
	{
		UIGloveShopListItem target = clickObject.GetComponent<UIGloveShopListItem>();
		if(null == target) {
			return;
		}

		// Each click replaces the material, and the button is enabled before the data lookups
		// below; if a lookup fails, the earlier price and rate stay on screen.
		CurStuff = target.Item;
		tryBtn.isEnabled = true;

		CombineStuff.gameObject.SetActive(CurStuff != null);

		// curItem is non-null here, because the list only has rows when curItem was set during
		// filtering.
		GearItemData curData = GameItemTable.Instance.GetItemData(curItem.id) as GearItemData;
		GearItemData stuffData = GameItemTable.Instance.GetItemData(CurStuff.id) as GearItemData;

		if(null == curData || null == stuffData) {
			return;
		}

		int price = 0;

		int rate = 0;
		//スタッフに選択したグローブのレアリティUP確率をセットする
		rate = CommonLogicFunc.GetGloveCombineRarityUpRate(curItem, CurStuff);

		//合成価格計算
		price = CommonLogicFunc.CalcGearCombinePrice(curItem, CurStuff);
		// "n0" formats with group separators and no decimals, e.g. 12345 becomes "12,345" under a
		// comma-grouping culture.
		CombineButton.text = price.ToString("n0");


		CombineStuff.Init(gameObject, CurStuff);
		SetRateText(rate);

		// The placeholder slot is hidden once a real material fills CombineStuff.
		DefaultStuff.gameObject.SetActive(false);
	}

	public void OnDetailButtonClick()
	{
		if(null == CurStuff) {
			return;
		}

		GearItemData gearData = GameItemTable.Instance.GetItemData(CurStuff.id) as GearItemData;

		// These three keys are what UIGloveDetailPopup.OnCreate reads; IS_PLAYER is always true
		// from this panel.
		Intent it = new Intent();
		it.AddIntentData("ITEM_DATA", gearData);
		it.AddIntentData("ITEM", CurStuff);
		it.AddIntentData("IS_PLAYER", true);

		UIPopupUtil.ShowPopup("UIGloveDetailPopup", it , true);
	}
	#endregion // Recycling ListView Button Action


	protected void SetRateText(int rate)
	{
		if(null == _successRate) {
			return;
		}

		// Out-of-range rates are clamped for display, e.g. 130 shows "100" and -5 shows "0".
		rate = Mathf.Clamp(rate, 0, 100);
		_successRate.text = rate.ToString();
	}

	//Exchange
	public void OnCombineClick()
	{
		if(null == CurStuff)
			return;


		// Stores this method as GameItemManager's exchange reconfirm action before the check runs.
		MonoSingleton<GameItemManager>.instance.onExchangeReconfirm = 
			new UIPopupActivity.OnClickAction(OnCombineClick);
					
		//合成できるかチェック
		if(!MonoSingleton<GameItemManager>.instance.CheckGearExchange(curItem.sn, CurStuff.sn)) 	
			return;

		// If either glove is the main glove, the request is sent only after the player confirms
		// the guide popup.
		if(MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == CurStuff.sn || MonoSingleton<GameItemManager>.instance.GetMainGlove().sn == curItem.sn)
		{
			//ここで続行すると、残りは装備中グローブに移動させます。
			UIPopupUtil.ShowCommonPopup(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_EquipmentGlovesGuide_Title"),
					                        BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_EquipmentGlovesGuide_Des"), 
											true,
											() =>
											{
												// The lambda reads curItem and CurStuff when the
												// player confirms, not when the popup opens.
												MonoSingleton<GameItemManager>.instance.RequestGearExchange(curItem.sn, CurStuff.sn, this.CombineResult);
											}
			                          );
			return;
		}
		else
		{
			MonoSingleton<GameItemManager>.instance.RequestGearExchange(curItem.sn, CurStuff.sn, this.CombineResult);
		}
	}

	private void CombineResult(Intent it)
	{
		if(null == it) {
			return;
		}

		// If any key is missing, nothing happens and the try button stays enabled.
		if(!it.Contains("EQUIP") || !it.Contains("RESULT") || !it.Contains("ITEM")) {
			return;
		}

		bool bEquip 		= (bool)it["EQUIP"];
		bool bResult 		= (bool)it["RESULT"];
		GearItem resultGear = it["ITEM"] as GearItem;

		if(bEquip)
		{
			// When EQUIP is set, the glove serial is taken from the constant table and, if that
			// glove exists, an equip request is sent for it.
			int equipGloveSn = (int)BaseTable<ConstantsType, double, ConstantContainer, ConstantTable>.Instance[ConstantsType.CHARACTER_GLOVE_OPTION_USE_SN];
			//後メンバー情報画面用
			GearItem equipGear = MonoSingleton<GameItemManager>.instance.GetGearItem(equipGloveSn);
			if(null != equipGear)
			{
				MonoSingleton<GameItemManager>.instance.RequestItemEquip (equipGear.sn, 1, null);
			}
		}

		// The intent is built before curItem is replaced, so MAIN_GLOVE holds the glove from
		// before the combine.
		Intent intent = new Intent();
		intent["MAIN_GLOVE"] 	= curItem;
		intent["SUB_GLOVE"] 	= CurStuff;
		intent["RESULT_GEAR"] = resultGear;
		intent["EQUIP"] 			= bEquip;
		// After the popup, curItem becomes the result; the setter refreshes curItemData, and the
		// list is rebuilt for the new glove.
		UIPopupUtil.ShowPopup("CombineResultpopup" , intent , true);

		//result update to showing to main glove , presentation order has to be change 
		curItem = resultGear;
		CurStuff = null;
		CombineStuff.gameObject.SetActive(false);
		RefreshStuffGlovesData();
		RefreshStuffList();
		_defaultGuideText.gameObject.SetActive(_stuffGloves.Count <= 0);
			
		//reset
		tryBtn.isEnabled = false;
	}
}
