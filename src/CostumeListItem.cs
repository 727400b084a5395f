using System;
using Marlboro.GameItem;
using UnityEngine;

/// <summary>
/// A costume of the costume purchase screen (a piece of a set, or the product itself): the
/// costume's card, a lock for a costume the player does not own, and the mark of the one chosen
/// (SetActive). A tap calls the action given to Init.
/// </summary>
public class CostumeListItem : UICostumeItem
{
	[SerializeField]
	private GameObject lockObject;

	[SerializeField]
	private GameObject activeMark;

	[SerializeField]
	private GameObject typeObject;

	private Action<CostumeListItem> onClick;

	/// <summary>
	/// Shows the costume; showType shows its part name.
	/// </summary>
	public void Init(CostumeItemData data, Action<CostumeListItem> onItemClick, bool showType)
	{
		onClick = onItemClick;
		Set(data);
		if (typeObject != null)
		{
			typeObject.SetActive(showType);
		}
		SetActive(false);
	}

	public void SetLocked(bool locked)
	{
		if (lockObject != null)
		{
			lockObject.SetActive(locked);
		}
	}

	public void SetActive(bool active)
	{
		if (activeMark != null)
		{
			activeMark.SetActive(active);
		}
	}

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(this);
		}
	}
}
