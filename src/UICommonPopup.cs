/*
 * Generic message popup. OnCreate reads the title, contents, popup type and optional layout and
 * button settings from the intent, then shows the buttons that fit the type and labels only the
 * visible ones. OK and cancel input is filtered by which buttons are active, and for an OK-only
 * popup a cancel or back press goes through the OK path.
 */
using Marlboro.StringTable;
using Marlboro.Xml;
using UnityEngine;

public class UICommonPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _contents;

	[SerializeField]
	private GameObject _btnOK;

	[SerializeField]
	private GameObject _btnCancel;

	[SerializeField]
	private GameObject _btnYes;

	[SerializeField]
	private GameObject _btnNo;

	[SerializeField]
	private GameObject _progress;

	[SerializeField]
	private UILabel _labelYes;

	[SerializeField]
	private UILabel _labelNo;

	[SerializeField]
	private UILabel _labelOk;

	private CommonPopupType _type;

	private bool _ForceHideCloseButton;

	private bool _ForceShowCloseButton;

	/// <summary>
	/// Progress popups cannot be dismissed with the back button.
	/// </summary>
	public override bool backButtonEnable => _type != CommonPopupType.PROGRESS;

	public override void OnCreate(Intent it)
	{
		_title.text = (string)it["TITLE"];
		_contents.text = (string)it["CONTENTS"];
		// POPUP_TYPE must be present, because unboxing a missing (null) entry throws. A missing
		// TITLE or CONTENTS just gives null text.
		_type = (CommonPopupType)it["POPUP_TYPE"];
		// Only the presence of these keys matters, not their values.
		_ForceHideCloseButton = it.Contains("HIDE_CLOSE_BUTTON");
		_ForceShowCloseButton = it.Contains("SHOW_CLOSE_BUTTON");
		if (it.Contains("CONTENTS_ALIGNMENT"))
		{
			_contents.alignment = (NGUIText.Alignment)it["CONTENTS_ALIGNMENT"];
		}
		if (it.Contains("CONTENTS_ASSUME_NATURAL_SIZE") && (bool)it["CONTENTS_ASSUME_NATURAL_SIZE"])
		{
			_contents.AssumeNaturalSize();
		}
		if (it.Contains("CONTENTS_SPACING_X"))
		{
			_contents.spacingX = (int)it["CONTENTS_SPACING_X"];
		}
		if (it.Contains("CONTENTS_SPACING_Y"))
		{
			_contents.spacingY = (int)it["CONTENTS_SPACING_Y"];
		}
		if (it.Contains("CONTENTS_POSITION"))
		{
			_contents.cachedGameObject.transform.localPosition = (Vector3)it["CONTENTS_POSITION"];
		}
		SetOnOK(it);
		SetOnCancel(it);
		// Button visibility must be set before the label updates, because each update skips a
		// button that is not active.
		ShowHideButtons();
		UpdateYesButton(it);
		UpdateNoButton(it);
		UpdateOkButton(it);
	}

	/// <summary>
	/// The label is the string-table text for the yes key unless ON_YES_NAME is non-empty. When
	/// YES_COLORID is non-empty, it is passed with that text to StringTable.Format. The No and OK
	/// updates follow the same steps with their own keys.
	/// </summary>
	private void UpdateYesButton(Intent it)
	{
		if (!(_btnYes == null) && _btnYes.activeSelf && !(_labelYes == null))
		{
			string text = StringTable.Instance.GetItem("Common_Butten_Yes");
			string empty = string.Empty;
			if (it.Contains("ON_YES_NAME"))
			{
				string text2 = (string)it["ON_YES_NAME"];
				if (!string.IsNullOrEmpty(text2))
				{
					text = text2;
				}
			}
			if (it.Contains("YES_COLORID"))
			{
				empty = (string)it["YES_COLORID"];
			}
			if (string.IsNullOrEmpty(empty))
			{
				_labelYes.text = text;
			}
			else
			{
				_labelYes.text = StringTable.Instance.Format(empty, text);
			}
		}
	}

	private void UpdateNoButton(Intent it)
	{
		if (!(_btnNo == null) && _btnNo.activeSelf && !(_labelNo == null))
		{
			string text = StringTable.Instance.GetItem("Common_Butten_No");
			string empty = string.Empty;
			if (it.Contains("ON_NO_NAME"))
			{
				string text2 = (string)it["ON_NO_NAME"];
				if (!string.IsNullOrEmpty(text2))
				{
					text = text2;
				}
			}
			if (it.Contains("NO_COLORID"))
			{
				empty = (string)it["NO_COLORID"];
			}
			if (string.IsNullOrEmpty(empty))
			{
				_labelNo.text = text;
			}
			else
			{
				_labelNo.text = StringTable.Instance.Format(empty, text);
			}
		}
	}

	private void UpdateOkButton(Intent it)
	{
		if (!(_btnOK == null) && _btnOK.activeSelf && !(_labelOk == null))
		{
			string text = StringTable.Instance.GetItem("Common_Confirmation");
			string empty = string.Empty;
			if (it.Contains("ON_OK_NAME"))
			{
				string text2 = (string)it["ON_OK_NAME"];
				if (!string.IsNullOrEmpty(text2))
				{
					text = text2;
				}
			}
			if (it.Contains("OK_COLORID"))
			{
				empty = (string)it["OK_COLORID"];
			}
			if (string.IsNullOrEmpty(empty))
			{
				_labelOk.text = text;
			}
			else
			{
				_labelOk.text = StringTable.Instance.Format(empty, text);
			}
		}
	}

	/// <summary>
	/// By type: OK shows only the OK button; OK_CANCEL shows OK and cancel; YES_NO shows yes, no
	/// and cancel; PROGRESS shows only the progress object. For the cancel button, the force-hide
	/// flag wins over force-show.
	/// </summary>
	private void ShowHideButtons()
	{
		if (_btnOK != null)
		{
			_btnOK.SetActive(_type == CommonPopupType.OK || _type == CommonPopupType.OK_CANCEL);
		}
		if (_btnCancel != null)
		{
			if (_ForceHideCloseButton)
			{
				_btnCancel.SetActive(value: false);
			}
			else if (_ForceShowCloseButton)
			{
				_btnCancel.SetActive(value: true);
			}
			else
			{
				_btnCancel.SetActive(_type != CommonPopupType.PROGRESS && _type != CommonPopupType.OK);
			}
		}
		if (_btnYes != null)
		{
			_btnYes.SetActive(_type == CommonPopupType.YES_NO);
		}
		if (_btnNo != null)
		{
			_btnNo.SetActive(_type == CommonPopupType.YES_NO);
		}
		if (_progress != null)
		{
			_progress.SetActive(_type == CommonPopupType.PROGRESS);
		}
	}

	public override void OnClose()
	{
	}

	public override void OnUpdate()
	{
	}

	/// <summary>
	/// Ignored unless the yes or OK button is active, so a progress popup cannot be confirmed.
	/// </summary>
	public override void OnOK()
	{
		if (NGUITools.GetActive(_btnYes) || NGUITools.GetActive(_btnOK))
		{
			base.OnOK();
		}
	}

	public override void OnCancel()
	{
		// Requires at least one button to be active. A progress popup has none unless the close
		// button is forced on.
		if (NGUITools.GetActive(_btnCancel) || NGUITools.GetActive(_btnNo) || NGUITools.GetActive(_btnYes) || NGUITools.GetActive(_btnOK))
		{
			switch (_type)
			{
			// An OK-only popup treats cancel as confirmation, so its ON_OK callback runs instead
			// of ON_CANCEL.
			case CommonPopupType.OK:
				base.OnOK();
				break;
			default:
				base.OnCancel();
				break;
			}
		}
	}
}
