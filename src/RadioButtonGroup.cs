using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of RadioButtons (its children) of which one is checked: a tap on a button checks it and
/// unchecks the others, and OnChangedCallback runs; Select checks the button of an id.
/// </summary>
public class RadioButtonGroup : MonoBehaviour
{
	public EventDelegate OnChangedCallback = new EventDelegate();

	protected List<RadioButton> cachedRadioButtons = new List<RadioButton>();

	/// <summary>
	/// The id of the button checked (null before any).
	/// </summary>
	protected int? currentID;

	public int? selectedID
	{
		get { return currentID; }
	}

	private bool initialized;

	void Awake()
	{
		if (!initialized)
		{
			Init();
		}
	}

	protected virtual void Init()
	{
		initialized = true;
		cachedRadioButtons = new List<RadioButton>(GetComponentsInChildren<RadioButton>(true));
		for (int i = 0; i < cachedRadioButtons.Count; i++)
		{
			RadioButton button = cachedRadioButtons[i];
			button.Init(button.ID >= 0 ? button.ID : i, gameObject);
		}
	}

	public virtual void Select(int id)
	{
		currentID = id;
		for (int i = 0; i < cachedRadioButtons.Count; i++)
		{
			cachedRadioButtons[i].check = cachedRadioButtons[i].ID == id;
		}
		OnChangedCallback.Execute();
	}

	/// <summary>
	/// Sent by a button of the group when tapped.
	/// </summary>
	void OnRadioButtonClick(RadioButton button)
	{
		if (button != null)
		{
			Select(button.ID);
		}
	}
}
