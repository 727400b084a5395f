using UnityEngine;

/// <summary>
/// The break-time choices of the round panel: shown while a break lasts, a tap on a choice makes
/// it the player's choice for the break (BreakTimeSystem.pcSelectedIndex). The break-time system
/// writes here who chose what last (currentTarget, currentSelection) before it asks the panel to
/// show the message of that choice.
/// </summary>
public class UIBreakTimeButtonEvent : MonoBehaviour
{
	public static Character currentTarget;

	public static BreakTimeSelectionEnum currentSelection = BreakTimeSelectionEnum.None;

	[SerializeField]
	private GameObject[] choiceMarks = new GameObject[0];

	public void Show()
	{
		gameObject.SetActive(true);
		Refresh();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// A choice button: the choice's number (BreakTimeSelectionEnum) is the button's parameter.
	/// </summary>
	public void OnSelect(int selection)
	{
		if (!MonoSingleton<GameManager>.available)
		{
			return;
		}
		MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex = (BreakTimeSelectionEnum)selection;
		Refresh();
	}

	private void Refresh()
	{
		if (!MonoSingleton<GameManager>.available)
		{
			return;
		}
		int chosen = (int)MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex;
		for (int i = 0; i < choiceMarks.Length; ++i)
		{
			if (choiceMarks[i] != null)
			{
				choiceMarks[i].SetActive(i == chosen);
			}
		}
	}
}
