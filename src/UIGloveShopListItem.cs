using System;
using Champion.UI;
using Marlboro.Common;
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// A glove of the glove lists (shop, level-up, combine, profile): its icon, name, rarity frame and
/// level, the equipped mark (unless noPreEquip), a selection mark and limit-break marks. A tap calls
/// the action given, else sends OnListItemClick(GameObject) to the parent.
/// </summary>
public class UIGloveShopListItem : MonoBehaviour
{
	[SerializeField]
	private UITexture icon;

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UIWidgetStyleController rarityStyle;

	[SerializeField]
	private GameObject equipMark;

	[SerializeField]
	private GameObject mainEquipMark;

	[SerializeField]
	private GameObject selectMark;

	/// <summary>
	/// One mark per limit-break step.
	/// </summary>
	[SerializeField]
	private GameObject[] limitMarks = new GameObject[0];

	private GameObject parent;

	private bool clickable;

	private Action<UIGloveShopListItem> onClick;

	public GearItem Item { get; private set; }

	public GearItemData ItemData { get; private set; }

	/// <summary>
	/// The glove's name as the string table has it.
	/// </summary>
	public static string GetNameFromItem(GearItem gearItem)
	{
		if (gearItem == null)
		{
			return string.Empty;
		}
		GameItemData data = GameItemTable.Instance.GetItemData(gearItem.id);
		return data != null ? StringTable.Instance.GetItem(data.nameID) : string.Empty;
	}

	/// <summary>
	/// Shows the player's glove; noPreEquip leaves out the equipped mark.
	/// </summary>
	public void init(GearItem gear, GameObject parentObject, bool noPreEquip)
	{
		parent = parentObject;
		clickable = true;
		onClick = null;
		Show(gear, gear != null ? GameItemTable.Instance.GetItemData(gear.id) as GearItemData : null);
		ShowEquip(!noPreEquip);
	}

	public void init(GearItem gear, GameObject parentObject, Action<UIGloveShopListItem> action)
	{
		parent = parentObject;
		clickable = action != null;
		onClick = action;
		Show(gear, gear != null ? GameItemTable.Instance.GetItemData(gear.id) as GearItemData : null);
		ShowEquip(true);
	}

	/// <summary>
	/// Shows a glove of the table (not owned).
	/// </summary>
	public void init(GearItemData data, GameObject parentObject, bool isClickable)
	{
		parent = parentObject;
		clickable = isClickable;
		onClick = null;
		Show(null, data);
		ShowEquip(false);
	}

	/// <summary>
	/// Shows the limit-break step (its marks) and the level: the glove's maximum for that step
	/// when showMaxLevel, else its own.
	/// </summary>
	public void SetForceLimit(int step, bool showMaxLevel)
	{
		SetForceLimitMarks(step);
		if (levelLabel != null && Item != null)
		{
			int level = showMaxLevel ? CommonLogicFunc.GetGearCurMaxUpgradeLevel(Item) : Item.level;
			levelLabel.text = StringTable.Instance.GetGloveLevelName(Item, level);
		}
	}

	public void SetSelectMark(bool select)
	{
		if (selectMark != null)
		{
			selectMark.SetActive(select);
		}
	}

	/// <summary>
	/// Lets a drag on the glove scroll the recycling list it is in.
	/// </summary>
	public void SetDragScrollView()
	{
		if (GetComponent<UIRecyclingDragScrollView>() == null)
		{
			gameObject.AddComponent<UIRecyclingDragScrollView>();
		}
	}

	/// <summary>
	/// Marks the glove as the main glove (or a sub-glove) of an opponent's set.
	/// </summary>
	public void SetEquipMark(bool mainGlove)
	{
		if (mainEquipMark != null)
		{
			mainEquipMark.SetActive(mainGlove);
		}
		if (equipMark != null)
		{
			equipMark.SetActive(!mainGlove);
		}
	}

	private void Show(GearItem gear, GearItemData data)
	{
		Item = gear;
		ItemData = data;
		if (icon != null)
		{
			icon.gameObject.SetActive(data != null);
			if (data != null)
			{
				icon.Set(data);
			}
		}
		if (nameLabel != null)
		{
			nameLabel.text = data != null ? StringTable.Instance.GetItem(data.nameID) : string.Empty;
		}
		if (rarityStyle != null)
		{
			rarityStyle.Select(data != null ? EnumUtil<Rarity>.Instance.GetEnumString((Rarity)data.rarity) : rarityStyle.DefaultStyleName);
		}
		if (levelLabel != null)
		{
			levelLabel.gameObject.SetActive(gear != null);
			if (gear != null)
			{
				levelLabel.text = StringTable.Instance.GetGloveLevelName(gear, gear.level);
			}
		}
		SetSelectMark(false);
		SetForceLimitMarks(0);
	}

	private void SetForceLimitMarks(int step)
	{
		for (int i = 0; i < limitMarks.Length; ++i)
		{
			if (limitMarks[i] != null)
			{
				limitMarks[i].SetActive(i < step);
			}
		}
	}

	private void ShowEquip(bool show)
	{
		bool main = false;
		bool equipped = false;
		if (show && Item != null && MonoSingleton<GameItemManager>.available)
		{
			GameItemManager items = MonoSingleton<GameItemManager>.instance;
			main = items.IsMainGlove(Item);
			equipped = !main && items.GetGearSlotItemFromSn(Item.sn) != null;
		}
		if (mainEquipMark != null)
		{
			mainEquipMark.SetActive(main);
		}
		if (equipMark != null)
		{
			equipMark.SetActive(equipped);
		}
	}

	void OnClick()
	{
		if (!clickable)
		{
			return;
		}
		if (onClick != null)
		{
			onClick(this);
			return;
		}
		if (parent != null)
		{
			parent.SendMessage("OnListItemClick", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
