/*
 * Shows a level-up value from the intent, and on OK also triggers the game manager's back-button
 * handling after the base OK.
 */
using UnityEngine;

public class UISkillCoachLevelUpPopup : UIPopupActivity
{
	[SerializeField]
	UILabelHelper	_value;

	public override void OnCreate(Intent it)
	{
		if (it != null)
		{
			if (it.Contains("VALUE"))
			{
				var value = (int)it["VALUE"];
				_value.DoRefresh(new object[] { value });
			}
		}
	}

	public override void OnClose()
	{
		
	}

	public override void OnUpdate()
	{
		
	}

	public override void OnOK()
	{
		base.OnOK();

		GameManager.instance.OnBackButton();
	}
}
