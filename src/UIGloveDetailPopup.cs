/*
 * Shows one glove's details from an Intent carrying ITEM, ITEM_DATA and IS_PLAYER. With an owned
 * item, the level, experience and main option level come from the item, and the sub options are
 * filled by GameItemManager. Without one, it shows table data at level 1, with zero experience and
 * the first option of each sub-option group. OnCreate sets gloveItem and gearData first; every Set
 * method reads only those two fields.
 */
using System.Collections.Generic;
using UnityEngine;
using MaldivesUnity;
using Marlboro.Xml;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Common;
using Marlboro.Constants;

/// <summary>
/// グローブ詳細ポップアップ
/// </summary>
public class UIGloveDetailPopup : UIPopupActivity
{
	[SerializeField]
	private		UIGloveShopListItem		gloveUI;

	[SerializeField]
	private		UILabelHelper			popupTitle;

	[SerializeField]
	private 	UILabel					curlevel;

	[SerializeField]
	private 	UILabel					maxlevel;

	[SerializeField]
	private 	UILabelHelper			gloveType;

	[SerializeField]
	protected 	UILabelHelper			gloveName;

	[SerializeField]
	private 	UIScoringNaturalNumber	scoring;

	[SerializeField]
	private 	UILabelHelper			okButtonText;

	[SerializeField]
	private		UIGearOptionContainer	_MainOption;

	[SerializeField]
	private		GameObject				_SubOptionObject;

	[SerializeField]
	private		UIGearOptionContainer[]	_SubOptions;

	private		GearItemData			gearData			= null;

	private		GearItem				gloveItem			= null;

	/// <summary>
	/// Null-safe wrapper: if no label is assigned, the getter returns an empty string and the
	/// setter does nothing.
	/// </summary>
	protected string txtCurLevel
	{
		get
		{
			return null != curlevel ? curlevel.text : string.Empty;
		}
		set
		{
			if(null != curlevel)
				curlevel.text = value;
		}
	}

	protected string txtMaxLevel
	{
		get
		{
			return null != maxlevel ? maxlevel.text : string.Empty;
		}
		set
		{
			if(null != maxlevel)
				maxlevel.text = value;
		}
	}

	public override void OnCreate (Intent it)
	{
		// Unboxing IS_PLAYER requires a bool value, while the ITEM and ITEM_DATA casts accept
		// null.
		bool isPlayer     = (bool)it["IS_PLAYER"];
		gloveItem         = (GearItem)it["ITEM"];
		gearData          = (GearItemData)it["ITEM_DATA"];

		// 무기고에서 미션 팝업에 접근하여 상세 표시
		if(null == gloveItem) {
			// No item means table-only display, so gearData must be present for this path.
			SetDefaultGloveInfo(it);
			return;
		}

		if(null != gloveItem && null == gearData) {
			// When only the item is given, its data is looked up from the item table by id.
			gearData = GameItemTable.Instance.GetItemData(gloveItem.id) as GearItemData;
		}

		if(null == gloveItem && null == gearData) {
			return;
		}

		bool canEquiped = isPlayer ? MaldivesInventory.IsOwnItem(gearData.itemID) : true;

		//グローブ情報をセット
		SetGloveInfo();

		//グローブオプションをセット
		SetMainOption();

		//サブオプションをセット
		SetSubOptions();
	}

	public override void OnClose ()
	{
	}

	//グローブ情報
	public void SetGloveInfo()
	{
		if(null == gearData)
			return;

		long exp = 0;
		// The constant-table maximum is the upper bound of the experience gauge.
		long maxExp = (long)ConstantTable.Instance.Get(ConstantsType.GLOVE_MAX_EXP);
		if(null == gloveItem) {
			gloveUI.init(gearData, gameObject, true);

		} else {
			exp = gloveItem.Exp;
			gloveUI.init(gloveItem, gameObject, true);
		}

		if(null != scoring) {
			scoring.Init(exp, 0, maxExp);
		}

		// Without an item, the current level shows as 1, but the maximum level is still computed
		// from gloveItem.
		int curLevel = null != gloveItem ? gloveItem.level : 1;
		int MaxLevel = CommonLogicFunc.GetGearCurMaxUpgradeLevel(gloveItem);

		txtCurLevel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesUpgrade_NowLevel", curLevel);
		txtMaxLevel = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.Format("Popup_GlovesUpgrade_MaxLevel", MaxLevel);

		//Title Text
		popupTitle.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gearData.nameID));

		//グローブタイプ Text
		gloveType.DoRefresh(BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gearData.mainOptionTypeString));

		//グローブ名前 Text
		if(null != gloveName)
		{
			string gloveNameText = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(gearData.nameID);
			// The localized name is inserted into the coloured name format string.
			gloveName.SetTextWithId("Popup_GlovesUpgrade_GlovesName_Color", gloveNameText);
		}
	}

	private void SetDefaultGloveInfo(Intent it)
	{
		// This path applies only when there is no item.
		if(null != gloveItem)
			return;

		SetMainOption();

		SetGloveInfo();

		int index = 0;
		// Group 0 is skipped; each later group fills the next _SubOptions slot with the first
		// option its dictionary yields, so _SubOptions needs at least OptionGroupIDs.Count - 1
		// entries.
		for(int i = 1; i < gearData.OptionGroupIDs.Count; i++)
		{
			Dictionary<int, GearOption> _optionDic = Marlboro.GameItem.GearOptionTable.Instance.GetOptionGroup(this.gearData.OptionGroupIDs[i]);

			foreach(GearOption option in _optionDic.Values)
			{
				_SubOptions[index++].Set(option);
				break;
			}
		}
	}

	protected void SetMainOption()
	{
		if(null == _MainOption)
			return;

		if(null == gloveItem && null == gearData)
			return;

		GearOption mainOptionInfo 	= null;
		GearOptionGroupType mainOptionType = GearOptionGroupType.DEFAULT;
		int mainOptionLevel = 0;
		int mainOptionValue = 0;

		// Without an item, level index 1 is used; otherwise the item supplies the index for this
		// option.
		if(null == gloveItem)
		{
			mainOptionInfo = GearOptionTable.FindOption(gearData, mainOptionType);
			mainOptionLevel = 1;
		}
		else
		{
			mainOptionInfo = GearOptionTable.FindOption(gloveItem, mainOptionType);
			mainOptionLevel = gloveItem.GetOptionLevelIndex (mainOptionInfo);
		}

		if(null == mainOptionInfo) {
			return;
		}

		// The displayed value is the option's value at that level index.
		mainOptionValue = mainOptionInfo.GetValueFromLevelIndex(mainOptionLevel);

		_MainOption.Set (mainOptionInfo, mainOptionValue);
	}

	protected void SetSubOptions()
	{
		// Sub options are filled only for an item with data, but the container is always shown.
		if(null != gloveItem && null != gearData)
		{
			MonoSingleton<GameItemManager>.instance.SetSubGearOption(gloveItem, gearData, _SubOptions);
		}

		if(null != _SubOptionObject)
		{
			_SubOptionObject.SetActive (true);
		}
	}

	protected void HideSubOptions ()
	{
		if(null == _SubOptionObject)
			return;

		_SubOptionObject.SetActive (false);
	}

	public void OnOkClick()
	{
        // Closes the popup through the shared popup manager.
        MonoSingleton<UIPopupManager>.instance.ClosePopup();
	}
}
