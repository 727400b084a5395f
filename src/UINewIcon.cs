/*
 * Shows a "new" badge whose sprite, text and animations are chosen by a type name. After Unity
 * deserializes the component, the serialized array is indexed by ID into a dictionary. Show looks
 * the type up there, activates the object and plays the configured animations in order, and Hide
 * deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINewIcon : MonoBehaviour, ISerializationCallbackReceiver
{
	[SerializeField]
	protected UISprite _Icon;

	[SerializeField]
	protected UILabel _IconLabel;

	[SerializeField]
	protected NewIconData[] _IconData;

	protected Dictionary<string, NewIconData> _Items;

	public void Show(string typeName)
	{
		NewIconData newIconData = null;
		// With no entries or an unknown type name, Show returns before activating, so the badge
		// keeps its current visibility.
		if (this._Items == null)
		{
			return;
		}
		this._Items.TryGetValue(typeName, out newIconData);
		if (newIconData == null)
		{
			return;
		}
		base.gameObject.SetActive(true);
		if (this._Icon != null)
		{
			this._Icon.spriteName = newIconData.iconName;
		}
		if (this._IconLabel != null)
		{
			this._IconLabel.text = newIconData.iconText;
		}
		if (newIconData.animNames == null || newIconData.animNames.Length == 0)
		{
			return;
		}
		// The Animation component is searched on this object first, then on its children. Without
		// one, the badge shows but does not animate.
		Animation animation = base.GetComponent<Animation>();
		if (animation == null)
		{
			animation = base.GetComponentInChildren<Animation>();
			if (animation == null)
			{
				return;
			}
		}
		animation.Play(newIconData.animNames[0]);
		if (newIconData.animNames.Length > 1)
		{
			for (int i = 1; i < newIconData.animNames.Length; i++)
			{
				// CompleteOthers makes each clip wait until all earlier ones finish, so the list
				// plays as a sequence.
				animation.PlayQueued(newIconData.animNames[i], QueueMode.CompleteOthers);
			}
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void OnAfterDeserialize()
	{
		// A null or empty array leaves _Items as it was, which is null on first load, so every
		// Show call then returns early.
		if (this._IconData == null || this._IconData.Length == 0)
		{
			return;
		}
		this._Items = new Dictionary<string, NewIconData>();
		for (int i = 0; i < this._IconData.Length; i++)
		{
			NewIconData newIconData = this._IconData[i];
			// A duplicate ID overwrites the earlier entry, so the last one in the array wins.
			this._Items[newIconData.ID] = newIconData;
		}
	}

	public void OnBeforeSerialize()
	{
	}
}
