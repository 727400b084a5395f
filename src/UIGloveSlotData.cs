/*
 * Groups the widgets for one glove slot: icon, rarity stars and frame, limit-break overlay and
 * effect, disabled cover, level with outline, type and name. Each Init first hides the overlays
 * through InitObject and then shows only the parts the data supports, so a reused slot drops the
 * earlier overlays. The gear overload fills everything and can look up the GearItem by ID for the
 * level and limit; the VIP overload sets only the icon. SetOwn, SetPurchased and SetForceLimit are
 * called separately after Init.
 */
using System;
using System.Collections.Generic;
using Champion.UI;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.Vip;
using MaldivesUnity;
using UnityEngine;

[Serializable]
public class UIGloveSlotData
{
	[SerializeField]
	private UITexture _slot;

	[SerializeField]
	private UISprite _rarity;

	[SerializeField]
	private UISprite _rarityBg;

	[SerializeField]
	private UISprite _limit;

	[SerializeField]
	private UISprite _limitEffect;

	[SerializeField]
	private UISprite _disable;

	[SerializeField]
	private UILabel _level;

	[SerializeField]
	private UILabel _levelOutline;

	[SerializeField]
	private UISprite _typeSprite;

	[SerializeField]
	private UILabel _typeLabel;

	[SerializeField]
	private UILabel _gloveName;

	private Dictionary<int, string[]> limitBreakFrames = new Dictionary<int, string[]>
	{
		{
			1,
			new string[]
			{
				"CH_ef_fusionLv01_01",
				"CH_ef_fusionLv01_02",
				"CH_ef_fusionLv01_03",
				"CH_ef_fusionLv01_04",
				"CH_ef_fusionLv01_05",
				"CH_ef_fusionLv01_06",
				"CH_ef_fusionLv01_07",
				"CH_ef_fusionLv01_08",
				"CH_ef_fusionLv01_09",
				"CH_ef_fusionLv01_10",
				"CH_ef_fusionLv01_11",
				"CH_ef_fusionLv01_12",
				"CH_ef_fusionLv01_13",
				"CH_ef_fusionLv01_14",
				"CH_ef_fusionLv01_15",
				"CH_ef_fusionLv01_16"
			}
		},
		{
			2,
			new string[]
			{
				"CH_ef_fusionLv02_01",
				"CH_ef_fusionLv02_02",
				"CH_ef_fusionLv02_03",
				"CH_ef_fusionLv02_04",
				"CH_ef_fusionLv02_05",
				"CH_ef_fusionLv02_06",
				"CH_ef_fusionLv02_07",
				"CH_ef_fusionLv02_08",
				"CH_ef_fusionLv02_09",
				"CH_ef_fusionLv02_10",
				"CH_ef_fusionLv02_11",
				"CH_ef_fusionLv02_12",
				"CH_ef_fusionLv02_13",
				"CH_ef_fusionLv02_14",
				"CH_ef_fusionLv02_15",
				"CH_ef_fusionLv02_16"
			}
		}
	};

	/// <summary>
	/// The limit and level flags let callers skip the overlays that need a GearItem; both default
	/// to true.
	/// </summary>
	public void Init(GearItemData itemData, GearItem item, bool limit = true, bool level = true)
	{
		this.InitObject();
		if (itemData != null)
		{
			this.SetSlot(itemData);
			this.SetRarity(itemData.rarity);
			this.SetRarityBg(itemData.rarity);
			this.SetMainOptionType(itemData);
			this.SetGloveName(itemData);
		}
		if (item == null && itemData != null)
		{
			// When no item is passed, it is fetched by itemID so the level and limit can reflect
			// it. It may still be null, and SetLevel and SetLimit then return early.
			item = GameItemManager.instance.GetGearItem(itemData.itemID);
		}
		if (level)
		{
			this.SetLevel(item);
		}
		if (limit)
		{
			this.SetLimit(item);
		}
	}

	public void Init(VipData itemData, VipInfo item, bool limit = true, bool level = true)
	{
		this.InitObject();
		if (itemData != null)
		{
			this.SetSlot(itemData);
		}
	}

	/// <summary>
	/// The type sprite, type label and name are not reset here; they keep their last values until
	/// the gear Init overwrites them.
	/// </summary>
	public void InitObject()
	{
		if (this._slot != null)
		{
			this._slot.cachedGameObject.SetActive(false);
		}
		if (this._rarity != null)
		{
			this._rarity.cachedGameObject.SetActive(false);
		}
		if (this._rarityBg != null)
		{
			this._rarityBg.cachedGameObject.SetActive(false);
		}
		if (this._limit != null)
		{
			this._limit.cachedGameObject.SetActive(false);
		}
		if (this._limitEffect != null)
		{
			this._limitEffect.cachedGameObject.SetActive(false);
		}
		if (this._disable != null)
		{
			this._disable.cachedGameObject.SetActive(false);
		}
		if (this._level != null)
		{
			this._level.cachedGameObject.SetActive(false);
		}
		if (this._levelOutline != null)
		{
			this._levelOutline.cachedGameObject.SetActive(false);
		}
	}

	private void SetGloveName(GearItemData itemData)
	{
		if (this._gloveName == null)
		{
			return;
		}
		this._gloveName.text = StringTable.Instance.GetItem(itemData.nameID);
	}

	private void SetMainOptionType(GearItemData itemData)
	{
		if (this._typeSprite != null)
		{
			this._typeSprite.SetMainOptionTypeSprite(itemData.mainOptionType);
		}
		if (this._typeLabel != null)
		{
			this._typeLabel.text = StringTable.Instance.GetItem(itemData.mainOptionTypeString);
		}
	}

	private void SetSlot(GearItemData itemData)
	{
		if (this._slot == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(itemData.iconName))
		{
			return;
		}
		this._slot.cachedGameObject.SetActive(true);
		this._slot.mainTexture = itemData.GetResourceIcon();
	}

	private void SetSlot(VipData itemData)
	{
		if (this._slot == null)
		{
			return;
		}
		// Unlike the gear overload, an empty icon name hides the texture explicitly rather than
		// leaving it as InitObject set it.
		string iconName = itemData.GetIconName();
		bool flag = !string.IsNullOrEmpty(iconName);
		this._slot.cachedGameObject.SetActive(flag);
		if (flag)
		{
			this._slot.SetTexture(iconName);
		}
	}

	private void SetRarity(int rarity)
	{
		if (this._rarity == null)
		{
			return;
		}
		// A negative rarity leaves the star widget hidden; rarity 3 selects
		// "TCH_CommonGUI_ico_GlovesStar_3".
		if (rarity < 0)
		{
			return;
		}
		this._rarity.cachedGameObject.SetActive(true);
		this._rarity.spriteName = string.Format("TCH_CommonGUI_ico_GlovesStar_{0}", rarity);
		this._rarity.ResetAspectRatio();
	}

	private void SetRarityBg(int rarity)
	{
		if (this._rarityBg == null)
		{
			return;
		}
		if (rarity < 0)
		{
			return;
		}
		this._rarityBg.cachedGameObject.SetActive(true);
		this._rarityBg.spriteName = string.Format("TCH_ShopGUI_frm_GloveRank_{0}", rarity);
		this._rarityBg.ResetAspectRatio();
	}

	private void SetLimit(GearItem item)
	{
		if (this._limit == null || item == null)
		{
			return;
		}
		int currentLimitBreakCount = CommonLogicFunc.GetCurrentLimitBreakCount(item);
		// The count is clamped to CommonLogicFunc.LimitBreakCount, and zero or less keeps both
		// overlays hidden. For example, a value of 1 picks "Ch_ef_fusionlv1_01" and
		// "Ch_ef_fusionlv1_02".
		int num = Math.Min(currentLimitBreakCount, CommonLogicFunc.LimitBreakCount);
		if (num <= 0)
		{
			return;
		}
		this._limit.cachedGameObject.SetActive(true);
		this._limit.spriteName = string.Format("Ch_ef_fusionlv{0}_01", num);
		if (this._limitEffect != null)
		{
			this._limitEffect.cachedGameObject.SetActive(true);
			this._limitEffect.spriteName = string.Format("Ch_ef_fusionlv{0}_02", num);
		}
	}

	/// <summary>
	/// Sets the overlay from a given count instead of an item, without clamping. Passing false for
	/// isOn hides both widgets but still updates their sprite names.
	/// </summary>
	public void SetForceLimit(int limitCount, bool isOn)
	{
		if (this._limit != null)
		{
			this._limit.cachedGameObject.SetActive(isOn);
			this._limit.spriteName = string.Format("Ch_ef_fusionlv{0}_01", limitCount);
			if (this._limitEffect != null)
			{
				this._limitEffect.cachedGameObject.SetActive(isOn);
				this._limitEffect.spriteName = string.Format("Ch_ef_fusionlv{0}_02", limitCount);
			}
		}
	}

	private void SetLevel(GearItem item)
	{
		if (item == null || this._level == null)
		{
			return;
		}
		this._level.cachedGameObject.SetActive(true);
		this._level.text = StringTableExtension.GetGloveLevelName(StringTable.Instance, item, item.level);
		// The outline label receives the same text, so both layers match.
		this.SetOutLine(this._level.text);
	}

	private void SetOutLine(string level)
	{
		if (this._levelOutline == null)
		{
			return;
		}
		this._levelOutline.cachedGameObject.SetActive(true);
		this._levelOutline.text = level;
	}

	public void SetOwn(int itemID)
	{
		// The cover is shown when the item is not owned: IsOwnItem returns false, which differs
		// from b, so SetActive gets true.
		bool b = true;
		if (this._disable == null)
		{
			return;
		}
		bool flag = MaldivesInventory.IsOwnItem(itemID);
		this._disable.cachedGameObject.SetActive(flag != b);
	}

	public void SetPurchased(int itemID)
	{
		bool b = true;
		if (this._disable == null)
		{
			return;
		}
		// Same rule for purchase state: unpurchased items get the cover.
		bool flag = MaldivesInventory.IsPurchasedItem(itemID);
		this._disable.cachedGameObject.SetActive(flag != b);
	}
}
