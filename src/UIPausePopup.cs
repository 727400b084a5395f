using UnityEngine;

/// <summary>
/// The fight's pause popup ("PausePopup", UIPopupUtil.ShowPausedPopup): the fight waits behind it. Resume (the
/// cancel side, ON_CANCEL) goes on with the fight; the red button, named by RED_BTN (giving up), runs ON_OK.
/// </summary>
public class UIPausePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _redButtonLabel;

	public override void OnCreate(Intent it)
	{
		SetOnOK(it);
		SetOnCancel(it);
		if (_redButtonLabel != null && it.Contains("RED_BTN"))
		{
			_redButtonLabel.text = (string)it["RED_BTN"];
		}
	}

	public override void OnClose()
	{
	}
}
