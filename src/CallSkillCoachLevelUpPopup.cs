/*
 * Stores an integer, then opens the skill coach level-up popup with it passed in a new Intent
 * under the key VALUE.
 */
using UnityEngine;

public class CallSkillCoachLevelUpPopup : MonoBehaviour
{
	[SerializeField]
	private int _value;

	#region Public

	public void SetPopupData(int value)
	{
		_value = value;
	}

	public void OpenPopup()
	{
		Intent it = new Intent();
		it["VALUE"] = _value;
		UIPopupUtil.ShowPopup("SkillCoachLevelupPopup", it, true);
	}

	#endregion
}
