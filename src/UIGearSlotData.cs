/*
 * Holds one gear slot's widgets as a serializable bundle: an icon texture, a rarity background and
 * a main option label. Init first hides the icon through InitObject. Given item data, it then
 * shows the icon and sets the rarity background and the localized option type name.
 */
using System;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.GameItem;
using UnityEngine;

[Serializable]
public class UIGearSlotData
{
	[SerializeField]
	private UITexture _slot;

	[SerializeField]
	private UIGearListItemBackground _background;

	[SerializeField]
	private UILabel _typeLabel;

	public UIGearListItemBackground background
	{
		get
		{
			return this._background;
		}
	}

	public UILabel typeLabel
	{
		get
		{
			return this._typeLabel;
		}
	}

	public void Init(GearItemData itemData, GearItem item)
	{
		this.InitObject();
		if (itemData != null)
		{
			this.SetSlot(itemData);
			// Unlike the other widgets, _background has no null check, so it must be assigned
			// whenever item data is passed.
			this._background.SetBackground((Rarity)itemData.rarity);
			this.SetMainOptionType(itemData);
		}
		if (item == null && itemData != null)
		{
			item = GameItemManager.instance.GetGearItem(itemData.itemID);
		}
	}

	public void InitObject()
	{
		if (this._slot != null)
		{
			this._slot.cachedGameObject.SetActive(false);
		}
    }

	private void SetMainOptionType(GearItemData itemData)
	{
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
		// Without an icon name, the icon stays hidden from InitObject.
		if (string.IsNullOrEmpty(itemData.iconName))
		{
			return;
		}
		this._slot.cachedGameObject.SetActive(true);
		this._slot.mainTexture = itemData.GetResourceIcon();
	}
}
