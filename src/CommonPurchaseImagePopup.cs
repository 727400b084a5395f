/*
 * Shows a purchase confirmation with a title, an image, some text, and cancel and purchase
 * buttons. OnCreate fills the content, registers the callbacks and then labels the buttons.
 * UpdatePurchaseButton also sets the currency icon and the amount from intent strings.
 */
using System;
using Marlboro;
using Marlboro.StringTable;
using UnityEngine;

public class CommonPurchaseImagePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _cancelLabel;

	[SerializeField]
	private UITexture _contentsTexture;

	[SerializeField]
	private UILabel _contentsLabel;

	[SerializeField]
	private UILabel _purchaseButtonLabel;

	[SerializeField]
	private UILabel _purchaseCostAmountLabel;

	[SerializeField]
	private UISprite _purchaseCostTypeSprite;

	public override void OnCreate(Intent it)
	{
		// TITLE, CONTENTS_IMAGE and CONTENTS_TEXT are read without a Contains check, unlike the
		// optional keys below.
		this._titleLabel.text = (string)it["TITLE"];
		this._contentsTexture.mainTexture = ResourceManager.LoadTexture((string)it["CONTENTS_IMAGE"]);
		this._contentsLabel.text = (string)it["CONTENTS_TEXT"];
		this.SetOnOK(it);
		this.SetOnCancel(it);
		this.UpdateCancelButton(it);
		this.UpdatePurchaseButton(it);
	}

	private void UpdateCancelButton(Intent it)
	{
		// A non-empty ON_CANCEL_NAME replaces the localized cancel text.
		string text = StringTable.Instance.GetItem("Common_Button_Cancel");
		if (it.Contains("ON_CANCEL_NAME"))
		{
			string text2 = (string)it["ON_CANCEL_NAME"];
			if (!string.IsNullOrEmpty(text2))
			{
				text = text2;
			}
		}
		this._cancelLabel.text = text;
	}

	private void UpdatePurchaseButton(Intent it)
	{
		string text = StringTable.Instance.GetItem("Common_Butten_Purchase");
		if (it.Contains("ON_OK_NAME"))
		{
			string text2 = (string)it["ON_OK_NAME"];
			if (!string.IsNullOrEmpty(text2))
			{
				text = text2;
			}
		}
		this._purchaseButtonLabel.text = text;
		if (it.Contains("PURCHASE_COST_TYPE"))
		{
			// "G" selects the gold icon and "C" selects the star icon. Any other value throws
			// ArgumentOutOfRangeException, including a non-string, which the as-cast turns into
			// null.
			string text3 = it["PURCHASE_COST_TYPE"] as string;
			if (!(text3 == "G"))
			{
				if (!(text3 == "C"))
				{
					throw new ArgumentOutOfRangeException(string.Format("알수 없는 비용 타입 costType={0}", text3));
				}
				this._purchaseCostTypeSprite.spriteName = MarlboroExtension.GetPriceIconName(eMoneyType.Star);
			}
			else
			{
				this._purchaseCostTypeSprite.spriteName = MarlboroExtension.GetPriceIconName(eMoneyType.Gold);
			}
		}
		if (it.Contains("PURCHASE_COST_AMOUNT"))
		{
			// The amount is shown as given. Null or empty throws, while a missing key leaves the
			// label unchanged.
			string text4 = it["PURCHASE_COST_AMOUNT"] as string;
			if (string.IsNullOrEmpty(text4))
			{
				throw new ArgumentOutOfRangeException("잘못된 비용");
			}
			this._purchaseCostAmountLabel.text = text4;
		}
	}

	public override void OnClose()
	{
	}
}
