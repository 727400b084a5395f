/*
 * Offers a purchase of an extra skill slot, clan skill slot or skill preset, set up entirely from
 * optional intent keys. OnCreate reads the purchase type, slot data, clan flag and preset data,
 * then InitUIData spawns the animated figure and fills the price, title, description and button
 * labels for the chosen type. The window stays open after OK, and the OK handling is set up
 * through SetOnOK from the same intent. OnClose does nothing, so no cleanup is needed here.
 */
using System;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Constants;
using Evdebex.Skill;
using MaldivesUnity;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UISkillSlotPurchasePopup : UIPopupActivity
{
	[SerializeField]
	private UISprite _moneySprite;

	[SerializeField]
	private UILabel _moneyLabel;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _descLabel;

	[SerializeField]
	private UILabel _buttonLabel;

	[SerializeField]
	private GameObject parentObj;

	public SkillSlotItemData _slotData;

	public SkillPresetData _presetData;

	private PurchasePopupType _purchaseType;

	private bool isClanSkillSlot;

	public override void OnCreate(Intent it)
	{
		// Keeps the window open after the OK action instead of closing it automatically.
		_keepWindowAfterOnOk = true;

		SetOnOK(it);

		// Each key is optional. A key that is absent leaves the field as it was.
		if (it.Contains("PURCHASE_TYPE"))
		{
			_purchaseType = (PurchasePopupType)it["PURCHASE_TYPE"];
		}

		if (it.Contains("SLOT_DATA"))
		{
			_slotData = (SkillSlotItemData)it["SLOT_DATA"];
		}

		if (it.Contains("IS_CLAN_SKILL_SLOT"))
		{
			isClanSkillSlot = (bool)it["IS_CLAN_SKILL_SLOT"];
		}

		if (it.Contains("PRESET_DATA"))
		{
			_presetData = (SkillPresetData)it["PRESET_DATA"];
		}

		InitUIData();
	}

	private void InitUIData()
	{
		if (parentObj != null)
		{
			// Creates the figure under parentObj, scales it 8x in X and Y, turns it 180 degrees
			// about Y to mirror it, and turns its mouth animation off.
			GameObject gameObject = Mesh2DAnimation.CreateMesh2DAnimation("Ch_Npc_Ringgirl_01", parentObj);
			if (gameObject != null)
			{
				gameObject.transform.localScale = new Vector3(8f, 8f, 1f);
				gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				Mesh2DAnimation component = gameObject.GetComponent<Mesh2DAnimation>();
				if (component != null)
				{
					component.SetActiveMouth(false);
				}
			}
		}
		// With no purchase type only the figure is shown and the labels keep their prefab text.
		if (_purchaseType == PurchasePopupType.None)
		{
			return;
		}
		switch (_purchaseType)
		{
		case PurchasePopupType.SkillPreset:
			InitSkillPreset();
			break;
		case PurchasePopupType.SkillSlot:
			// Clan slots are priced from constants rather than from slot data, so they need no
			// SLOT_DATA.
			if (isClanSkillSlot)
			{
				InitClanSkillSlot();
			}
			else
			{
				InitNormalSkillSlot();
			}
			break;
		}
	}

	public override void OnClose()
	{
	}

	private void InitNormalSkillSlot()
	{
		if (_slotData == null)
		{
			return;
		}
		if (_moneySprite != null)
		{
			// The price icon and amount come from the slot data. "n0" adds group separators and no
			// decimals, so 1500 becomes "1,500" under an English culture.
			_moneySprite.spriteName = MarlboroExtension.GetPriceIconName(_slotData.PriceType);
		}
		if (_moneyLabel != null)
		{
			_moneyLabel.text = _slotData.Price.ToString("n0");
		}
		if (_titleLabel != null)
		{
			_titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Title");
		}
		if (_descLabel != null)
		{
			_descLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Desc");
		}
		if (_buttonLabel != null)
		{
			_buttonLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Button_SlotOpen");
		}
	}

	private void InitClanSkillSlot()
	{
		if (_moneySprite != null)
		{
			_moneySprite.spriteName = MarlboroExtension.GetPriceIconName(eMoneyType.Spirit);
		}
		if (_moneyLabel != null && MonoSingleton<ClanManager>.instance.clanSkillSlotInfo != null)
		{
			// The cost constant depends on how many clan slots are open: exactly 1 uses
			// ClanSkillSlotCost01, and any other count uses ClanSkillSlotCost02. The double is
			// truncated to int.
			int num = (MonoSingleton<ClanManager>.instance.clanSkillSlotInfo.OpenSlotCount == 1) ? ((int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, Double, ConstantContainer, ConstantTable>.Instance.Get(Marlboro.Constants.ConstantsType.ClanSkillSlotCost01)) : ((int)Marlboro.Xml.BaseTable<Marlboro.Constants.ConstantsType, Double, ConstantContainer, ConstantTable>.Instance.Get(Marlboro.Constants.ConstantsType.ClanSkillSlotCost02));
			_moneyLabel.text = num.ToString("n0");
		}
		if (_titleLabel != null)
		{
			_titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Title");
		}
		if (_descLabel != null)
		{
			_descLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Desc");
		}
		if (_buttonLabel != null)
		{
			_buttonLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillEquipSlotOpenGuide_Button_SlotOpen");
		}
	}

	private void InitSkillPreset()
	{
		// Skipped when preset data is missing or the clan flag is set.
		if (_presetData == null || isClanSkillSlot)
		{
			return;
		}
		if (_moneySprite != null)
		{
			_moneySprite.spriteName = MarlboroExtension.GetPriceIconName(_presetData.PriceType);
		}
		if ((bool)_moneyLabel)
		{
			_moneyLabel.text = _presetData.price.ToString("n0");
		}
		if ((bool)_titleLabel)
		{
			// ClassDefence presets use the defence-specific title, description and button texts;
			// all other preset types share the general ones.
			if (_presetData.PresetType == SkillPresetType.ClassDefence)
			{
				_titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DefenceSkillPresetSlotOpenGuide_Title");
			}
			else
			{
				_titleLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillPresetSlotOpenGuide_Title");
			}
		}
		if ((bool)_descLabel)
		{
			if (_presetData.PresetType == SkillPresetType.ClassDefence)
			{
				_descLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DefenceSkillPresetSlotOpenGuide_Desc");
			}
			else
			{
				_descLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillPresetSlotOpenGuide_Desc");
			}
		}
		if ((bool)_buttonLabel)
		{
			if (_presetData.PresetType == SkillPresetType.ClassDefence)
			{
				_buttonLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_DefenceSkillPresetSlotOpenGuide_Button_SlotOpen");
			}
			else
			{
				_buttonLabel.text = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem("Popup_SkillPresetSlotOpenGuide_Button_SlotOpen");
			}
		}
	}
}
