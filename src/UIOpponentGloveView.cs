/*
 * Fills an opponent glove info view from a gear item and its table data. Init fills in missing
 * data from the item table by item id, shows the object, and then InitGlove writes the name, type,
 * experience bar, level, options and list icon, skipping most widgets that are unassigned. The
 * stored data is read again later by the acquisition-path popup.
 */
using Marlboro.Xml;
using Marlboro.Common;
using Marlboro.StringTable;
using Marlboro.Constants;
using UnityEngine;
using Marlboro.GameItem;

public class UIOpponentGloveView : MonoBehaviour
{
	[SerializeField]
	private UIGloveShopListItem _listItem;

	[SerializeField]
	private UIGearOptionContainer[] _options;

	[SerializeField]
	private UILabel _gloveName;

	[SerializeField]
	private UILabel _gloveType;

	[SerializeField]
	private UILabelHelper _gloveLevel;

	[SerializeField]
	private UIScoringNaturalNumber scoringExp;

	private GearItem _item;

	private GearItemData _itemData;

	public void Init(GearItem item, GearItemData itemData, bool mainGlove)
	{
		_item = item;
		_itemData = itemData;

		// The lookup reads item.id, so a null item only works here when data is passed in.
		if (itemData == null)
		{
			itemData = GameItemTable.Instance.GetItemData(item.id) as GearItemData;
			_itemData = itemData;
		}

		if (item == null && itemData == null)
		{
			return;
		}
		
		gameObject.SetActive(true);
		InitGlove(mainGlove);
	}

	private void InitGlove(bool mainGlove)
	{
		if (_gloveName != null)
		{
			_gloveName.text = BaseTable<LangId, StringContainer, StringTable>.Instance.Format("Popup_GlovesInfo_GlovesName_Color", BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem(_itemData.nameID));
		}

		if (_gloveType != null)
		{
			_gloveType.text = BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem(_itemData.mainOptionTypeString);
		}

		if (scoringExp != null && _item != null)
		{
			long maxExp = (long)BaseTable<ConstantsType, ConstantContainer, ConstantTable>.Items[ConstantsType.GLOVES_SECOND_MAX_EXP];
			// At or above the current max upgrade level the bar is shown full, because exp is
			// forced to maxExp.
			long exp = (_item.level >= CommonLogicFunc.GetGearCurMaxUpgradeLevel(_item) ? maxExp : _item.Exp);

            scoringExp.Init(exp, 0, maxExp);
		}

		if (_item == null)
		{
			// With no item the level reads 1 out of the limit-break term constant.
			_gloveLevel.DoRefresh(1, MonoSingleton<Constants>.instance.gloveLimitBreakTerm);
		}
		else
		{
			_gloveLevel.DoRefresh(_item.level, CommonLogicFunc.GetGearCurMaxUpgradeLevel(_item));
		}

		if (_options != null)
		{
			this._options.OptionUISetting(_item);
		}

		if (_listItem != null)
		{
			_listItem.init(_item, base.gameObject, true);
			_listItem.SetEquipMark(mainGlove);
		}
	}

    public void OnEquipInfoClick()
    {
        if (_itemData == null) return;

        UIPopupUtil.ShowCommonPopup(BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem("Popup_GlovesGainPath_Title"), BaseTable<LangId, StringContainer, StringTable>.Instance.GetItem(_itemData.acquisitionPath));
    }

	public void OnClose()
	{
        gameObject.SetActive(false);
	}
}
