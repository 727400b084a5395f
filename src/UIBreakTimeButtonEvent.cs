using UnityEngine;

/// <summary>
/// The break-time choices of the round panel: shown while a break lasts, a tap on a choice makes
/// it the player's choice for the break (BreakTimeSystem.pcSelectedIndex) and hands it to the
/// break-time system (OnPlayerChose); a break left without a choice takes the default one when
/// its time (Constants.breakTime) runs out. The break-time system writes here who chose what last
/// (currentTarget, currentSelection) before it asks the panel to show the message of that choice.
/// </summary>
public class UIBreakTimeButtonEvent : MonoBehaviour
{
	public static Character currentTarget;

	public static BreakTimeSelectionEnum currentSelection = BreakTimeSelectionEnum.None;

	[SerializeField]
	private GameObject[] choiceMarks = new GameObject[0];

	private bool chosen;

	public void Show()
	{
		gameObject.SetActive(true);
		chosen = false;
		Refresh();
		StopAllCoroutines();
		StartCoroutine(TimeLimit());
	}

	public void Hide()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	private System.Collections.IEnumerator TimeLimit()
	{
		yield return new WaitForSeconds(MonoSingleton<Constants>.instance.breakTime);
		Choose();
	}

	public void OnSelectRecovery()
	{
		OnSelect((int)BreakTimeSelectionEnum.KoHealthRecovery);
	}

	public void OnSelectRage()
	{
		OnSelect((int)BreakTimeSelectionEnum.RageGauseRise);
	}

	public void OnSelectDefense()
	{
		OnSelect((int)BreakTimeSelectionEnum.DefenseDrink);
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
		if (chosen)
		{
			return;
		}
		MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex = (BreakTimeSelectionEnum)selection;
		Refresh();
		Choose();
	}

	/// <summary>
	/// The player's choice goes to the break-time system once a break.
	/// </summary>
	private void Choose()
	{
		if (chosen || !MonoSingleton<GameManager>.available || !MonoSingleton<GameManager>.instance.breakTimeSystem.Processing)
		{
			return;
		}
		chosen = true;
		MonoSingleton<GameManager>.instance.breakTimeSystem.OnPlayerChose();
	}

	private void Refresh()
	{
		if (!MonoSingleton<GameManager>.available)
		{
			return;
		}
		int selected = (int)MonoSingleton<GameManager>.instance.breakTimeSystem.pcSelectedIndex;
		for (int i = 0; i < choiceMarks.Length; ++i)
		{
			if (choiceMarks[i] != null)
			{
				choiceMarks[i].SetActive(i == selected);
			}
		}
	}
}
