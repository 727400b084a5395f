/*
 * Shows a rotation shop product from the values in its intent and hands its two buy buttons to
 * callbacks supplied by the caller. SetItem fills each label only when its key is present, so
 * absent keys leave the prefab's text. When REMAIN_VALUE is 0, both prices read 0 and both buy
 * buttons are disabled. Each buy click closes the popup before running its callback.
 */
using UnityEngine;
using System.Collections.Generic;

using Champion.UI;
using Marlboro.GameItem;
using Marlboro.StringTable;
using Marlboro.Xml;

public class UIShopRotationPopup : UIPopupActivity
{
	// ------------------------------------------------------------
	[SerializeField]
	UITexture itemImage;
	[SerializeField]
	UILabelHelper itemTypeName;

	[SerializeField]
	UIWidgetStyleController rarityStyle;
	[SerializeField]
	UILabelHelper labelRarity;
	[SerializeField]
	string formatRarityName;

	[SerializeField]
	UILabelHelper productName;

	[SerializeField]
	UILabelHelper optionName;

	[SerializeField]
	UILabelHelper purchasingLimit;

	[SerializeField]
	UILabelHelper labelOnePrice;
	[SerializeField]
	UILabelHelper labelTenPrice;

	[SerializeField]
	UILabelHelper labelTenPcs;

	[SerializeField]
	UICustomButton buyButton;
	[SerializeField]
	UICustomButton bundleBuyButton;
	// ------------------------------------------------------------

	UIPopupActivity.OnClickAction OnBuyButton;
	UIPopupActivity.OnClickAction OnBundleBuyButton;

	public override void OnCreate(Intent it)
	{
		OnBuyButton = (UIPopupActivity.OnClickAction)it["BUY_BUTTON"];
		OnBundleBuyButton = (UIPopupActivity.OnClickAction)it["BUNDLE_BUY_BUTTON"];

		SetItem(it);
	}

	void SetItem(Intent it)
	{
		// Tracks a stock of exactly 0; a missing REMAIN_VALUE leaves purchases enabled.
		bool remainIsZero = false;

		if(it.Contains("TEXTURE_NAME"))
		{
			string image = (string)it["TEXTURE_NAME"];
			itemImage.SetTexture(image);
		}

		if(it.Contains("REMAIN_VALUE"))
		{
			int remain = (int)it["REMAIN_VALUE"];
			if(remain == 0)
			{
				remainIsZero = true;
			}
		}
		
		if(it.Contains("PRODUCT_NAME"))
		{
			string name = (string)it["PRODUCT_NAME"];
            productName.DoRefresh(new object[] { name });
		}

		if(it.Contains("OPTION_NAME") && it.Contains("OPTION_VALUE"))
		{
			// OPTION_TYPE is read without its own check, so it must accompany the option name and
			// value; a None type or an empty name or value hides the option line.
			MainOptionType type = (MainOptionType)it["OPTION_TYPE"];
			if (type == MainOptionType.None)
			{
				optionName.gameObject.SetActive (false);
			} 
			else
			{
				string optionNameValue = (string)it ["OPTION_NAME"];
				string optionValue = (string)it ["OPTION_VALUE"];

				if (string.IsNullOrEmpty (optionNameValue) || string.IsNullOrEmpty (optionValue))
				{
					optionName.gameObject.SetActive (false);
				} else
				{
					optionName.gameObject.SetActive (true);
					optionName.DoRefresh (new object[] { optionNameValue, optionValue });
				}
			}
		}

		if(it.Contains("PURCHASING_LIMIT"))
		{
			string limit = (string)it["PURCHASING_LIMIT"];
			purchasingLimit.DoRefresh(new object[] { limit });
		}

		if(it.Contains("ONE_PCS_PRICE"))
		{
			string onePcsPrice = (string)it["ONE_PCS_PRICE"];
			labelOnePrice.DoRefresh(new object[] { onePcsPrice });
			// The real price is drawn first and then overwritten with 0 when none remain.
			if(remainIsZero)
			{
				labelOnePrice.DoRefresh(new object[] { "0" });
			}
		}

		// The ten-piece price and its caption are shown only when both keys are present.
		if(it.Contains("TEN_PCS_PRICE") && it.Contains("TEN_PCS_STRING"))
		{
			string tenPcsPrice = (string)it["TEN_PCS_PRICE"];
			labelTenPrice.DoRefresh(new object[] { tenPcsPrice });
			if(remainIsZero)
			{
				labelTenPrice.DoRefresh(new object[] { "0" });
			}

			string TenPcsString = (string)it["TEN_PCS_STRING"];
			labelTenPcs.DoRefresh(new object[] { TenPcsString });
		}

		if(it.Contains("ITEM_TYPE_NAME"))
		{
			string name = (string)it["ITEM_TYPE_NAME"];
			itemTypeName.DoRefresh(new object[] { name });
		}

		if(it.Contains("ITEM_GRADE"))
		{
			Rarity r = (Rarity)it["ITEM_GRADE"];
			this.SetRarity(r);
		}

		if(remainIsZero)
		{
			bundleBuyButton.isEnabled = false;
			buyButton.isEnabled = false;
		}
	}

	protected virtual void SetRarity(Rarity rarity)
	{
		if (labelRarity != null)
		{
			// The format's {0} receives the rarity's integer value, so a format of "R_{0}" with
			// rarity 3 yields the string table key "R_3".
			string key = string.Format(this.formatRarityName, (int)rarity);
			string rarityName = BaseTable<LangId, Dictionary<string, string>, StringContainer, StringTable>.Instance.GetItem(key);
			labelRarity.DoRefresh(new object[] { rarityName });
		}

		if(rarityStyle != null)
		{
			string styleName = rarityStyle.DefaultStyleName;
			// Rarity None keeps the controller's default style; any other rarity selects the style
			// named after its enum value.
			if (rarity != Rarity.None)
			{
				styleName = EnumUtil<Rarity>.Instance.GetEnumString(rarity);
			}
			rarityStyle.Select (styleName);
		}
	}

	public void OnClickBuyButton()
	{
		// With no callback the click does nothing and the popup stays open.
		if(OnBuyButton != null)
		{
			OnClose();
			OnBuyButton();
		}
	}

	public void OnClickBundleBuyButton()
	{
		if(OnBundleBuyButton != null)
		{
			OnClose();
			OnBundleBuyButton();
		}
	}

	public override void OnClose()
	{
        // OnClose dismisses through the base cancel, which the buy handlers rely on to close the
        // popup before their callbacks run.
        base.OnCancel();
	}

}
