/*
 * Builds a confirmation popup with an optional title, text and image, and a button set chosen by
 * CommonImagePopupType. OnCreate reads optional intent keys, picks a texture or a sprite for the
 * image and registers the OK and cancel callbacks. It then toggles the buttons before relabelling
 * them, because each label update skips a button that is not active. OnOK and OnCancel pass the
 * action on to the base popup only while a matching button is shown.
 */
using System;
using Marlboro;
using Marlboro.StringTable;
using UnityEngine;

public class CommonImagePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _contentsLabel;

	[SerializeField]
	private UITexture _imageTextrue;

	[SerializeField]
	private UISprite _imageSprite;

	[SerializeField]
	private GameObject _btnOK;

	[SerializeField]
	private GameObject _btnCancel;

	[SerializeField]
	private GameObject _btnYes;

	[SerializeField]
	private GameObject _btnNo;

	[SerializeField]
	private UILabel _labelYes;

	[SerializeField]
	private UILabel _labelNo;

	[SerializeField]
	private UILabel _labelOk;

	private CommonImagePopupType _type;

	/// <summary>
	/// When true, the cancel button stays hidden whatever the popup type.
	/// </summary>
	private bool _ForceHideCloseButton;

	public override void OnCreate(Intent it)
	{
		if (it.Contains("TITLE"))
		{
			this._title.text = (string)it["TITLE"];
		}
		if (it.Contains("CONTENTS"))
		{
			this._contentsLabel.text = (string)it["CONTENTS"];
		}
		if (it.Contains("POPUP_TYPE"))
		{
			this._type = (CommonImagePopupType)it["POPUP_TYPE"];
		}
		// Absent keys leave _type at its default value and this flag false.
		if(it.Contains("HIDE_CLOSE_BUTTON"))
		{
			this._ForceHideCloseButton = (bool)it["HIDE_CLOSE_BUTTON"];
		}
		this.SetImage(it);
		this.SetOnOK(it);
		this.SetOnCancel(it);
		// This must run before the three label updates, which read activeSelf to decide whether to
		// touch a button.
		this.ShowHideButtons();
		this.UpdateYesButton(it);
		this.UpdateNoButton(it);
		this.UpdateOkButton(it);
	}

	private void SetImage(Intent it)
	{
		string text = string.Empty;
		if (it.Contains("IMAGE"))
		{
			text = (string)it["IMAGE"];
		}
		// Texture is the default; any other image type shows the sprite instead.
		ImageType imageType = ImageType.Texture;
		if (it.Contains("IMAGE_TYPE"))
		{
			imageType = (ImageType)it["IMAGE_TYPE"];
		}
		// With no image name, neither image widget is touched, so both keep their prefab state.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		if (imageType != ImageType.Texture)
		{
			this.SetImageSprite(text);
		}
		else
		{
			this.SetImageTexture(text);
		}
	}

	private void UpdateYesButton(Intent it)
	{
		if (this._btnYes == null || !this._btnYes.activeSelf || this._labelYes == null)
		{
			return;
		}
		// The label falls back to the localized default, and a non-empty ON_YES_NAME replaces it.
		// A non-empty YES_COLORID is then used as a format ID, with the chosen text as its only
		// argument.
		string text = StringTable.Instance.GetItem("Common_Butten_Yes");
		string text2 = string.Empty;
		if (it.Contains("ON_YES_NAME"))
		{
			string text3 = (string)it["ON_YES_NAME"];
			if (!string.IsNullOrEmpty(text3))
			{
				text = text3;
			}
		}
		if (it.Contains("YES_COLORID"))
		{
			text2 = (string)it["YES_COLORID"];
		}
		if (string.IsNullOrEmpty(text2))
		{
			this._labelYes.text = text;
		}
		else
		{
			this._labelYes.text = StringTable.Instance.Format(text2, new object[]
			{
				text
			});
		}
	}

	private void UpdateNoButton(Intent it)
	{
		if (this._btnNo == null || !this._btnNo.activeSelf || this._labelNo == null)
		{
			return;
		}
		// Same rules as the Yes label, using the ON_NO_NAME and NO_COLORID keys.
		string text = StringTable.Instance.GetItem("Common_Butten_No");
		string text2 = string.Empty;
		if (it.Contains("ON_NO_NAME"))
		{
			string text3 = (string)it["ON_NO_NAME"];
			if (!string.IsNullOrEmpty(text3))
			{
				text = text3;
			}
		}
		if (it.Contains("NO_COLORID"))
		{
			text2 = (string)it["NO_COLORID"];
		}
		if (string.IsNullOrEmpty(text2))
		{
			this._labelNo.text = text;
		}
		else
		{
			this._labelNo.text = StringTable.Instance.Format(text2, new object[]
			{
				text
			});
		}
	}

	private void UpdateOkButton(Intent it)
	{
		if (this._btnOK == null || !this._btnOK.activeSelf || this._labelOk == null)
		{
			return;
		}
		// Same rules again with ON_OK_NAME and OK_COLORID; the default text is the confirmation
		// string.
		string text = StringTable.Instance.GetItem("Common_Confirmation");
		string text2 = string.Empty;
		if (it.Contains("ON_OK_NAME"))
		{
			string text3 = (string)it["ON_OK_NAME"];
			if (!string.IsNullOrEmpty(text3))
			{
				text = text3;
			}
		}
		if (it.Contains("OK_COLORID"))
		{
			text2 = (string)it["OK_COLORID"];
		}
		if (string.IsNullOrEmpty(text2))
		{
			this._labelOk.text = text;
		}
		else
		{
			this._labelOk.text = StringTable.Instance.Format(text2, new object[]
			{
				text
			});
		}
	}

	private void ShowHideButtons()
	{
		if (this._btnOK != null)
		{
			// OK shows for the OK and OK_CANCEL types; Yes and No show only for YES_NO.
			this._btnOK.SetActive(this._type == CommonImagePopupType.OK || this._type == CommonImagePopupType.OK_CANCEL);
		}
		if (this._btnCancel != null)
		{
			if (this._ForceHideCloseButton)
			{
				this._btnCancel.SetActive(false);
			}
			else
			{
				// Cancel shows for every type except OK. For example, YES_NO shows Yes, No and
				// Cancel unless the close button is forced hidden.
				this._btnCancel.SetActive(this._type != CommonImagePopupType.OK);
			}
		}
		if (this._btnYes != null)
		{
			this._btnYes.SetActive(this._type == CommonImagePopupType.YES_NO);
		}
		if (this._btnNo != null)
		{
			this._btnNo.SetActive(this._type == CommonImagePopupType.YES_NO);
		}
	}

	private void SetImageTexture(string imagePath)
	{
		if (this._imageTextrue != null)
		{
			// Showing the texture hides the sprite, so only one image widget is visible at a time.
			this._imageTextrue.cachedGameObject.SetActive(true);
			this._imageTextrue.mainTexture = ResourceManager.LoadTexture(imagePath);
			this._imageTextrue.ResetAspectRatio();
		}
		if (this._imageSprite != null)
		{
			this._imageSprite.cachedGameObject.SetActive(false);
		}
	}

	private void SetImageSprite(string imagePath)
	{
		if (this._imageSprite != null)
		{
			this._imageSprite.cachedGameObject.SetActive(true);
			// The image value is used directly as the sprite name.
			this._imageSprite.spriteName = imagePath;
			this._imageSprite.ResetAspectRatio();
		}
		if (this._imageTextrue != null)
		{
			this._imageTextrue.cachedGameObject.SetActive(false);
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
		// OK is forwarded only while the Yes or OK button is active, so a popup showing neither
		// ignores it.
		if (NGUITools.GetActive(this._btnYes) || NGUITools.GetActive(this._btnOK))
		{
			base.OnOK();
		}
	}

	public override void OnCancel()
	{
		// Cancel is forwarded if any of the four buttons is active.
		bool flag = NGUITools.GetActive(this._btnCancel) || NGUITools.GetActive(this._btnNo) || NGUITools.GetActive(this._btnYes) || NGUITools.GetActive(this._btnOK);
		if (flag)
		{
			base.OnCancel();
		}
	}
}
