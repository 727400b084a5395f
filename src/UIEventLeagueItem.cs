using System;
using UnityEngine;

/// <summary>
/// One choice of the event league's screens (a difficulty, an opponent): its name, a lock while it
/// can't be chosen, a cleared mark; a tap tells the screen (onSelect) unless it is locked.
/// </summary>
public class UIEventLeagueItem : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private GameObject lockObject;

	[SerializeField]
	private GameObject clearMark;

	public Action<UIEventLeagueItem> onSelect;

	/// <summary>
	/// What the item stands for: the difficulty or the opponent's NPC id.
	/// </summary>
	public int value { get; private set; }

	public bool locked { get; private set; }

	public void Set(int itemValue, string itemName, bool isLocked, bool cleared)
	{
		value = itemValue;
		locked = isLocked;
		gameObject.SetActive(true);
		if (nameLabel != null)
		{
			nameLabel.text = itemName;
		}
		if (lockObject != null)
		{
			lockObject.SetActive(isLocked);
		}
		if (clearMark != null)
		{
			clearMark.SetActive(cleared);
		}
	}

	void OnClick()
	{
		if (!locked && onSelect != null)
		{
			onSelect(this);
		}
	}
}
