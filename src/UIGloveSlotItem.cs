using System;
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// A glove slot of a profile (slot 0 the main glove, then the sub-glove slots): the glove in it
/// (its icon and level) or the empty look, locked until UnLockSlot, and a selection frame. A tap
/// selects it through the callback; a locked slot may say so in a toast (isShowLockedPopup).
/// </summary>
public class UIGloveSlotItem : MonoBehaviour
{
	[SerializeField]
	private UIGloveShopListItem glove;

	[SerializeField]
	private GameObject emptyObject;

	[SerializeField]
	private GameObject lockObject;

	[SerializeField]
	private GameObject selectObject;

	private Action<UIGloveSlotItem> onClick;

	public bool isShowLockedPopup = true;

	public int SlotIndex { get; private set; }

	public GearItem Item { get; private set; }

	public bool isLock { get; private set; }

	/// <summary>
	/// Shows the glove of slot index (null: empty); a slot with a glove or the main slot is
	/// unlocked, an empty sub-glove slot locked until UnLockSlot.
	/// </summary>
	public void Init(GearItem gear, int index, Action<UIGloveSlotItem> onSlotClick)
	{
		Item = gear;
		SlotIndex = index;
		onClick = onSlotClick;

		if (glove != null)
		{
			glove.gameObject.SetActive(gear != null);
			if (gear != null)
			{
				glove.init(gear, gameObject, true);
			}
		}
		if (emptyObject != null)
		{
			emptyObject.SetActive(gear == null);
		}
		SetLock(gear == null && index > 0);
		SetSelect(false);
	}

	public void UnLockSlot()
	{
		SetLock(false);
	}

	/// <summary>
	/// Selects the slot: the callback hears of it, or a locked slot tells that it is locked.
	/// </summary>
	public void OnSlotClick()
	{
		if (isLock && isShowLockedPopup)
		{
			Champion.UI.Toast.Create(StringTable.Instance.GetItem("Scene_Profile_GlovesTap_Select_LockedSlot")).Show();
			return;
		}

		if (transform.parent != null)
		{
			foreach (UIGloveSlotItem other in transform.parent.GetComponentsInChildren<UIGloveSlotItem>(true))
			{
				other.SetSelect(other == this);
			}
		}
		else
		{
			SetSelect(true);
		}

		if (onClick != null)
		{
			onClick(this);
		}
	}

	void OnClick()
	{
		OnSlotClick();
	}

	private void SetLock(bool locked)
	{
		isLock = locked;
		if (lockObject != null)
		{
			lockObject.SetActive(locked);
		}
	}

	private void SetSelect(bool select)
	{
		if (selectObject != null)
		{
			selectObject.SetActive(select);
		}
	}
}
