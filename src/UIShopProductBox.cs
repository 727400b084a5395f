/*
 * Slot for a reward-box product. It reads the box product row for the slot's ID, resolves the
 * linked box, and fills the tier, name, description, notice, background, icon and price from them.
 * Clicking the box opens a reward preview popup. Its confirm action runs the currency checks and
 * an inventory check sized by the box, then starts the base buy flow. A separate click shows the
 * box odds.
 */
using UnityEngine;
using Marlboro.Box;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using Champion.UI;

public class UIShopProductBox : UIShopProductBase
{
	/// <summary>
	/// Returns false when the ID is not a box product, so the factory discards the slot.
	/// productInfo is filled after base.Init because base.Init resets it to defaults.
	/// </summary>
	protected override bool Init(int id, ShopCategory category)
	{
		BoxProductData boxProductData = ShopPurchaseTable.Instance.GetPurchaseData(id) as BoxProductData;
		if (boxProductData == null)
		{
			return false;
		}
		this.SetBoxProductData(boxProductData);
		bool result = base.Init(id, category);
		this.productInfo.SetProductInfo(boxProductData);
		return result;
	}

	protected override void RefreshSlotUI()
	{
		BoxProductData boxProductData = ShopPurchaseTable.Instance.GetPurchaseData(this.id) as BoxProductData;
		if (boxProductData != null)
		{
			this.productInfo.SetProductInfo(boxProductData);
			this.SetBoxProductData(boxProductData);
			this.SetRewardBoxUI(boxProductData);
			// For gift-ticket boxes, the price drawn by SetRewardBoxUI is replaced with a
			// GiftReceit-typed price of the same amount.
			if (boxProductData.priceItemId == ConsumeItemTable.Instance.GetGiftReceitItemID())
			{
				this.SetPrice("GiftReceit", boxProductData.priceAmount);
			}
		}
	}

	private void SetRewardBoxUI(BoxProductData data)
	{
		BoxData boxData = BoxTable.Instance.GetBoxData(data.boxID);
		if (boxData == null)
		{
			return;
		}
		base.SetLabel(this.itemTextGrade, boxData.BoxTier);
		base.SetLabel(this.itemName, data.name);
		base.SetLabel(this.subDesc, data.subDesc);
		base.SetNotice(this.notice, this.noticeObject, data.notice);
		this.SetBackGround(this.bg, data.bg);
		if (this.itemTexture != null && boxData != null)
		{
			this.itemTexture.SetTexture(data.icon);
		}
		base.SetPrice(data);
	}

	/// <summary>
	/// Looks the box up by productBoxID from SetBoxProductData, which stays 0 if the box row was
	/// never found. If no box is found, nothing opens.
	/// </summary>
	public void OnClickRewardBox()
	{
		BoxData data = BoxTable.Instance.GetBoxData(this.productBoxID);
		if (data == null)
		{
			return;
		}
		UIPopupShortcut.ShowRewardBoxPopup(StringTable.Instance.GetItem(data.BoxName), false, 0, data, delegate
		{
			if (this.productInfo.IsGiftReceit())
			{
				if (MaldivesInventory.GetItemCount(ConsumeItemTable.Instance.GetGiftReceitItemID()) < this.productInfo.price)
				{
					string title = StringTable.Instance.GetItem("Common_Popup_Title_CostumeTicketLag");
					string content = StringTable.Instance.GetItem("Common_Popup_Desc_CostumeTicketLag");
					UIPopupUtil.ShowCommonPopup(title, content);
					return;
				}
			}
			else if (!UIPopupShortcut.CheckMoney((long)this.productInfo.price, this.productInfo.IsCash(), false, true))
			{
				UIPopupShortcut.ShowNotEnoughResource(this.productInfo.IsCash(), delegate
				{
					if (this.productInfo.IsCash())
					{
						this.OnScrollToCategory(ShopCategory.SHOP_CASH);
					}
					else
					{
						this.OnScrollToCategory(ShopCategory.SHOP_GOLD);
					}
				});
				return;
			}
			// The inventory check uses the box's InventoyCheckValue rather than the base product
			// count. Only when it passes does the base flow run, and that flow checks the currency
			// again.
			bool flag = UIPopupShortcut.CheckGearInventory(data.InventoyCheckValue, true, delegate
			{
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
				UIPopupShortcut.ShowNotEnoughResource(true, delegate
				{
					MonoSingleton<UIPopupManager>.instance.ClosePopup();
					this.OnScrollToCategory(ShopCategory.SHOP_CASH);
				});
			});
			if (flag)
			{
				this.OnClickBuyItem();
			}
		}, null, -1);
	}

	/// <summary>
	/// productBoxID is left unchanged when the box row is missing.
	/// </summary>
	private void SetBoxProductData(BoxProductData data)
	{
		BoxData boxData = BoxTable.Instance.GetBoxData(data.boxID);
		if (boxData == null)
		{
			return;
		}
		this.productBoxID = boxData.BoxID;
	}

	public void OnClickOddsInfo()
	{
		BoxProductData boxProductData = ShopPurchaseTable.Instance.GetPurchaseData(this.id) as BoxProductData;
		if (boxProductData == null)
		{
			return;
		}
		UIPopupShortcut.ShowOddsPopup(boxProductData.BoxOdds);
	}

	[SerializeField]
	private UILabelHelper itemName;

	[SerializeField]
	private UILabelHelper itemTextGrade;

	[SerializeField]
	private UILabel subDesc;

	[SerializeField]
	private UILabel notice;

	[SerializeField]
	private GameObject noticeObject;

	[SerializeField]
	private UISprite bg;

	private int productBoxID;
}
