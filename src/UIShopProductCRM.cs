/*
 * Slot for CRM offers. A CRM sale shows an image, texts and a countdown, while a schedule-sale
 * package entry and the sale popups' slots (DC, CRMProduct) are drawn through a CRM slot widget. Sold-out comes from the condition info's buy
 * flag, and that check also records the CRM type, which decides whether buying opens a package
 * popup or runs the base buy flow. RefreshSlotUI stores the expiry that UpdateTime counts down to;
 * once the expiry passes, the slot is marked sold out.
 */
using System;
using UnityEngine;
using Marlboro.Shop;
using MaldivesUnity;
using MaldivesUnity.Util;

public class UIShopProductCRM : UIShopProductBase
{
	/// <summary>
	/// Uses the width of the first UITexture under the CRM slot widget when there is one, otherwise
	/// the base fallback.
	/// </summary>
	public override int slotWidth
	{
		get
		{
			UITexture uitexture = null;
			if (this.crmSlot != null)
			{
				uitexture = this.crmSlot.GetComponentInChildren<UITexture>();
			}
			if (uitexture != null)
			{
				return uitexture.width;
			}
			return base.slotWidth;
		}
	}

	/// <summary>
	/// Side effect: crmType is set here. Init reaches this through Enable and ShowSoldOut, so
	/// OnClickBuyItem knows the type even before any refresh.
	/// </summary>
	protected override bool IsSoldOut(int id)
	{
		CRMProductData crmproductData = ShopPurchaseTable.Instance.GetPurchaseData(id) as CRMProductData;
		CRMConditionInfo crmconditionInfo = ShopService.GetCRMConditionInfo(id);
		if (crmconditionInfo != null && crmproductData != null)
		{
			this.crmType = crmproductData.CRMType;
			return crmconditionInfo.buy;
		}
		return base.IsSoldOut(id);
	}

	protected override void RefreshSlotUI()
	{
		CRMProductData crmproductData = ShopPurchaseTable.Instance.GetPurchaseData(this.id) as CRMProductData;
		CRMConditionInfo crmconditionInfo = ShopService.GetCRMConditionInfo(this.id);
		if (crmproductData != null && crmconditionInfo != null)
		{
			this.productInfo.SetProductInfo(crmproductData);
			this.expiredTime = crmconditionInfo.expired_date;
			if (this.type == ShopCategory.CRM_SALE)
			{
				this.SetCRMUI(crmproductData);
			}
			else
			{
				this.SetCRMEventUI(crmproductData);
			}
		}
		if (crmproductData == null || crmconditionInfo == null)
		{
			return;
		}
		// Example: with AddSaleCount 3 and 1 bought, the counter is refreshed with 1 and 3. It
		// never appears on the review server.
		bool flag = !GameService.IsReviewServer && crmproductData.AddSaleCount > 1;
		if (this._objAddCount != null)
		{
			this._objAddCount.SetActive(flag);
		}
		if (this._labelAddCount != null && flag)
		{
			int num = 0;
			CRMConditionInfo crmInfo = MonoSingleton<PCDataManager>.instance.GetCrmInfo(crmconditionInfo.crm_id);
			if (crmInfo != null)
			{
				num = crmInfo.buy_count;
			}
			this._labelAddCount.DoRefresh(new object[]
			{
				num,
				crmproductData.AddSaleCount
			});
		}
		this._objInfoBtn.SetActive(!string.IsNullOrEmpty(crmproductData.CRMSubDesc));
	}

	private void SetCRMUI(CRMProductData crmData)
	{
		this.localizeTexture.Set(crmData.Image);
		base.SetLabel(this.itemName, crmData.Name);
		base.SetLabel(this.itemDesc, crmData.CRMDesc);
		base.SetNotice(this.noticeLabel, this.noticeObject, crmData.Notice);
		base.SetPrice(crmData);
		this.UpdateTime();
	}

	private void SetCRMEventUI(CRMProductData crmData)
	{
		this.crmSlot.SetSlot(crmData);
		base.SetPrice(crmData);
	}

	/// <summary>
	/// Clicks on a sold-out slot are ignored. Package offers open a selection popup, and the chosen
	/// package ID goes to OnClickCRMPopupBuy.
	/// </summary>
	public override void OnClickBuyItem()
	{
		if (this.isSoldOut)
		{
			return;
		}
		if (this.crmType == CRMCategory.CRM_PACKAGE)
		{
			UIPopupUtil.ShowCRMSlotPopup(this.id, new UIShopProductCRM.OnClickAction(this.OnClickCRMPopupBuy));
		}
		else
		{
			base.OnClickBuyItem();
		}
	}

	public void OnClickCRMPopupBuy(int packageID)
	{
		// Sends the chosen package ID with a count of 0 and does not run the base currency and
		// inventory checks.
		ShopService.RequestPurchaseShopProduct(this.id, new ShopService.OnResultPurchase(base.OnProductBuyResult), packageID, 0);
	}

	/// <summary>
	/// Once the expiry is reached, SoldOut sets isSoldOut, so later calls show the closed text
	/// instead of a countdown. Example: an expiry 90 seconds ahead refreshes the label with that
	/// span, and an expiry now or in the past marks the slot sold out.
	/// </summary>
	public override void UpdateTime()
	{
		if (this.remainTime != null)
		{
			if (this.isSoldOut)
			{
				base.SetLabel(this.remainTime, "Scene_Shop_RotationProduct_Close");
			}
			else
			{
				TimeSpan timeSpan = this.expiredTime - CommonUtil.UTCNow;
				if (timeSpan > TimeSpan.Zero)
				{
					this.remainTime.DoRefresh(new object[]
					{
						timeSpan.ToString(2)
					});
				}
				else
				{
					base.SoldOut(true, true);
				}
			}
		}
	}

	/// <summary>
	/// The shown price prefers the store's price string and falls back to the table amount as plain
	/// digits. Confirming goes through OnClickBuyItem, so the sold-out and package rules still
	/// apply.
	/// </summary>
	public void OnOpenCrmInfoPopup()
	{
		CRMProductData crmproductData = ShopPurchaseTable.Instance.GetPurchaseData(this.id) as CRMProductData;
		CRMProductData crmdata = CRMProductTable.Instance.GetCRMData(this.id);
		Pelvedex.Store.Logic.ProductInfo productInfo = MaldivesPurchase.Instance.GetProductInfo(crmproductData.productID);
		string text = string.Empty;
		if (productInfo != null)
		{
			text = productInfo.price;
		}
		else
		{
			text = crmproductData.priceAmount.ToString();
		}
		UIPopupShortcut.ShowInfoCRM(crmdata.ProductName, crmdata.CRMSubDesc, text, delegate
		{
			this.OnClickBuyItem();
		});
	}

	[SerializeField]
	private UILocalizeTexture localizeTexture;

	[SerializeField]
	private UILabelHelper itemName;

	[SerializeField]
	private UILabelHelper itemDesc;

	[SerializeField]
	private UILabel noticeLabel;

	[SerializeField]
	private GameObject noticeObject;

	[SerializeField]
	private UILabelHelper remainTime;

	[SerializeField]
	private UICRMSlot crmSlot;

	[SerializeField]
	private GameObject _objAddCount;

	[SerializeField]
	private UILabelHelper _labelAddCount;

	[SerializeField]
	private GameObject _objInfoBtn;

	/// <summary>
	/// Set only by IsSoldOut, and only when both the product row and the condition info exist.
	/// </summary>
	private CRMCategory crmType;

	/// <summary>
	/// Expiry taken from the condition info and compared with CommonUtil.UTCNow.
	/// </summary>
	private DateTime expiredTime;

	public delegate void OnClickAction(int packageID);
}
