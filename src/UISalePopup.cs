using Marlboro.StringTable;
using Marlboro.UnexpectedPopupTerms;
using UnityEngine;

/// <summary>
/// A sale popup the server offers (UnexpectedPopupService: "SaleCustomEventPopup" on entering the costume shop,
/// "DiscountPackageGuidPopup" on entering the glove shop; the offer in UNEXPECTED_POPUP_DATA): the sale's title and
/// text by its kind, and Buy, which buys the offer's in-app product (ShopService.RequestPurchaseShopProduct, the store's
/// purchase); Close closes it.
/// </summary>
public class UISalePopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _title;

	[SerializeField]
	private UILabel _desc;

	private UnexpectedPopupData data;

	public override void OnCreate(Intent it)
	{
		data = it != null && it.Contains(UnexpectedPopupOpener.DataKey) ? it[UnexpectedPopupOpener.DataKey] as UnexpectedPopupData : null;
		if (data == null)
		{
			return;
		}
		_title.text = StringTable.Instance.GetItem("SalePopup_Title_" + data.UnexpectedPopup);
		_desc.text = StringTable.Instance.GetItem("SalePopup_Desc_" + data.UnexpectedPopup);
	}

	public void OnClickBuy()
	{
		int productId;
		if (data == null || !int.TryParse(data.IapProductId, out productId))
		{
			return;
		}
		ShopService.RequestPurchaseShopProduct(productId, (result, expired, rotation) =>
		{
			if (!result.isSuccess)
			{
				UIPopupShortcut.CreateServerRequestFailed(result);
				return;
			}
			MonoSingleton<UIPopupManager>.instance.ClosePopup();
		});
	}

	public override void OnClose()
	{
	}
}
