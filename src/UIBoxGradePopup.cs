using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The tier change (DivisionLeagueManager.ShowTierChangePopup, MenuMode's popup queue): the player's league tier went
/// up or down (CASE, the change of tier), and with it the grade of the boxes its fights win; OK closes it.
/// </summary>
public class UIBoxGradePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel message;

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		if (message != null)
		{
			message.text = StringTable.Instance.GetItem(it.GetValue<int>("CASE") > 0 ? "Popup_BoxGrade_TierUp" : "Popup_BoxGrade_TierDown");
		}
	}

	public override void OnClose()
	{
	}
}
