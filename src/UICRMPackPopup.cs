/*
 * Shows a CRM pack's title, description and notice, and fills option slots from its CRM group.
 * Clicking a slot's buy button hands the slot's package id to the callback from the intent, then
 * cancels the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Marlboro;
using Marlboro.StringTable;
using Marlboro.Xml;
using Marlboro.Shop;


public class UICRMPackPopup : UIPopupActivity
{
	[SerializeField]
	private List<UICRMSlot> listSlot;

	[SerializeField]
	private UILabelHelper titleName;

	[SerializeField]
	private UILabelHelper desc;

	[SerializeField]
	private UILabelHelper eventString;

	private UIShopProductCRM.OnClickAction OnClickBuy;

	public override void OnCreate(Intent it)
	{
		if (it.Contains("CLICK_BUY_BUTTON"))
		{
			OnClickBuy = (UIShopProductCRM.OnClickAction)it["CLICK_BUY_BUTTON"];
		}

		if (it.Contains("PRODUCT_ID"))
		{
			int productID = (int)it["PRODUCT_ID"];
			CRMProductData data = ShopPurchaseTable.Instance.GetPurchaseData(productID) as CRMProductData;
			titleName.DoRefresh(StringTable.Instance.GetItem(data.Name));
			desc.DoRefresh(StringTable.Instance.GetItem(data.CRMDesc));
			eventString.DoRefresh(StringTable.Instance.GetItem(data.Notice));
			// A group of 0 leaves the slots untouched; options beyond the slot count are ignored.
			if (data.CRMGroup != 0)
			{
				List<SelectCRMOptionData> list = CRMOptionTable.Instance.GetSelectCRMData(data.CRMGroup);
				for (int i =0; i < list.Count; ++i)
				{
					if (i >= listSlot.Count)
						continue;

					listSlot[i].SetSlot(productID, list[i]);
				}
			}
		}
	}

	public void OnClickBuyButton(UICRMSlot clickSlot)
	{
		if (OnClickBuy != null)
		{

			OnClickBuy(clickSlot.packageID);
			
		}

		// The popup cancels even when no buy callback was supplied.
		OnCancel();
	}

	public override void OnClose()
	{

	}
}
