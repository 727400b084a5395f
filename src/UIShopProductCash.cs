/*
 * Slot for a cash-shop product. On refresh it reads the cash product row for the slot ID, copies
 * its price fields for the buy checks, and draws the icon, item count, price, subtitle, notice and
 * background.
 */
using UnityEngine;
using Marlboro.Shop;
using Champion.UI;

public class UIShopProductCash : UIShopProductBase
{
	/// <summary>
	/// When the ID is not a cash product, nothing is redrawn and the prefab's defaults stay.
	/// </summary>
	protected override void RefreshSlotUI()
	{
		CashProductData cashProductData = ShopPurchaseTable.Instance.GetPurchaseData(this.id) as CashProductData;
		if (cashProductData != null)
		{
			this.productInfo.SetProductInfo(cashProductData);
			this.SetCashUI(cashProductData);
		}
	}

	private void SetCashUI(CashProductData data)
	{
		this.itemTexture.SetTexture(data.icon);
		this.itemAmount.DoRefresh(new object[]
		{
			data.ItemCount
		});
		base.SetPrice(data);
		base.SetLabel(this.subDesc, data.subDesc);
		base.SetNotice(this.notice, this.noticeObject, data.notice);
		this.SetBackGround(this.bg, data.bg);
	}

	[SerializeField]
	private UILabelHelper itemAmount;

	[SerializeField]
	private UILabel subDesc;

	[SerializeField]
	private UILabel notice;

	[SerializeField]
	private GameObject noticeObject;

	[SerializeField]
	private UISprite bg;
}
