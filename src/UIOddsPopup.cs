using System;
using UnityEngine;

/// <summary>
/// A box's odds or an offer's information (UIPopupShortcut.ShowOddsPopup, ShowInfoCRM): the title, the text and the
/// button's label as the caller gives them (TITLE_STRING, CONTENT_STRING, BTN_STRING); the button closes it and runs
/// ON_OK, an action, when given. With ON_CANCEL a touch on the backdrop closes it too.
/// </summary>
public class UIOddsPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel contents;

	[SerializeField]
	private UILabel buttonLabel;

	[SerializeField]
	private GameObject backdrop;

	private Action onOk;

	public override void OnCreate(Intent it)
	{
		title.text = it.GetValue<string>("TITLE_STRING");
		contents.text = it.GetValue<string>("CONTENT_STRING");
		buttonLabel.text = it.GetValue<string>("BTN_STRING");
		onOk = it.GetValue<Action>("ON_OK");
		if (backdrop != null)
		{
			backdrop.SetActive(it.GetValue<bool>("ON_CANCEL"));
		}
	}

	public override void OnOK()
	{
		base.OnOK();
		if (onOk != null)
		{
			onOk();
		}
	}

	public override void OnClose()
	{
	}
}
