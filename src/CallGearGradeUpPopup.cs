/*
 * Holds an Intent set by SetPopupData and opens the grade-up result popup with it.
 */
using UnityEngine;

public class CallGearGradeUpPopup : MonoBehaviour
{
	private Intent _it;

	public void SetPopupData(Intent it)
	{
		_it = it;
	}
	public void OpenPopup()
	{
		UIPopupUtil.ShowPopup("GradeUpResultPopup", _it, true);
	}
}
