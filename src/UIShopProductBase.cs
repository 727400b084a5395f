/*
 * Base behaviour for one shop product slot. A static factory loads a prefab chosen by category,
 * attaches it under a parent and runs Init, which records the product ID and category and applies
 * the sold-out overlay. Subclasses override the virtual hooks to supply sold-out rules, item
 * counts and the slot's visuals. The shared buy flow checks gift tickets or currency, then gear
 * inventory space, before it sends a purchase request. A successful result re-applies sold-out and
 * redraws through RefreshSlotUI, and the label helpers hide any widget that has nothing to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;
using Marlboro.Xml;
using MaldivesUnity;
using MaldivesUnity.Util;
using Champion.UI;

public class UIShopProductBase : MonoBehaviour
{
	/// <summary>
	/// Size used for layout: an assigned size widget wins, then the item texture, and 0 is returned
	/// when neither is set.
	/// </summary>
	public virtual int slotWidth
	{
		get
		{
			if (this.sizeWidget != null)
			{
				return this.sizeWidget.width;
			}
			if (this.itemTexture != null)
			{
				return this.itemTexture.width;
			}
			return 0;
		}
	}

	public virtual int slotheight
	{
		get
		{
			if (this.sizeWidget != null)
			{
				return this.sizeWidget.height;
			}
			if (this.itemTexture != null)
			{
				return this.itemTexture.height;
			}
			return 0;
		}
	}

	public ShopCategory type { get; protected set; }

	/// <summary>
	/// The prefab name comes from the category name, e.g. SHOP_CASH gives "ShopProductSHOP_CASH".
	/// Returns null if the prefab is missing, if the instance has no UIShopProductBase, or if Init
	/// rejects the product; in the last two cases the attached instance is destroyed, so no
	/// half-built slot stays under the parent.
	/// </summary>
	public static UIShopProductBase CreateSlot(GameObject parent, int productID, ShopCategory shopCategory)
	{
		string name = string.Format("ShopProduct{0}", shopCategory.ToString());
		GameObject gameObject = ResourceManager.LoadPrefab(MonoSingleton<Constants>.instance.GetPrefabPath(eUISourceType.UIITEM, name), null);
		if (gameObject == null)
		{
			return null;
		}
		GameObject gameObject2 = GameObjectUtils.AttatchObject(parent.transform, gameObject);
		UIShopProductBase component = gameObject2.GetComponent<UIShopProductBase>();
		if (component == null || !component.Init(productID, shopCategory))
		{
			NGUITools.Destroy(gameObject2);
			return null;
		}
		return component;
	}

	/// <summary>
	/// The data is assigned only after Init has run inside the other overload, so Init and the
	/// hooks it calls cannot rely on shopProductData.
	/// </summary>
	public static UIShopProductBase CreateSlot(GameObject parent, ShopProductData productData, ShopCategory shopCategory)
	{
		UIShopProductBase uishopProductBase = UIShopProductBase.CreateSlot(parent, productData.productId, shopCategory);
		if (uishopProductBase != null)
		{
			uishopProductBase.shopProductData = productData;
		}
		return uishopProductBase;
	}

	/// <summary>
	/// productInfo is reset to defaults here, so subclasses must fill it after calling this. A
	/// false result makes the factory destroy the slot; otherwise the sold-out state is shown at
	/// once.
	/// </summary>
	protected virtual bool Init(int id, ShopCategory category)
	{
		bool flag = false;
		this.type = category;
		this.id = id;
		this.productInfo = default(UIShopProductBase.ProductInfo);
		flag = this.Enable();
		if (flag)
		{
			this.ShowSoldOut();
		}
		return flag;
	}

	public void SetOnScrollToCategory(UIShopPanel.OnScrollToCategory onScrollToCategory)
	{
		this.onScrollToCategory = onScrollToCategory;
	}

	/// <summary>
	/// Only monthly-reset products are rejected when sold out; every other category is kept and
	/// shown with the sold-out overlay instead.
	/// </summary>
	private bool Enable()
	{
		bool flag = false;
		flag = this.IsSoldOut(this.id);
		return this.type != ShopCategory.SHOP_MONTHLY_RESET || !flag;
	}

	/// <summary>
	/// IDs found in the in-app purchase table skip the currency checks. Other products need enough
	/// gift tickets when priced in them, or else enough cash or gold, and the shortage popup offers
	/// a jump to the matching currency category. Gear items must then pass the inventory check, and
	/// productCount is sent with the request.
	/// </summary>
	protected void BuyItem(bool rotationPackage = false)
	{
		int productCount = this.GetProductCount(rotationPackage);
		bool flag = InAppPurchaseTable.Instance.Exists(this.id);
		if (!flag)
		{
			if (this.productInfo.IsGiftReceit())
			{
				// Example: with a price of 3 and 2 tickets held, the ticket-shortage popup is
				// shown and the purchase stops.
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
		}
		if (this.IsGearItem())
		{
			// A false result ends the purchase. The callback closes the current popup and opens
			// the cash shortage popup, which scrolls to the cash category.
			bool flag2 = UIPopupShortcut.CheckGearInventory(productCount, true, delegate
			{
				MonoSingleton<UIPopupManager>.instance.ClosePopup();
				UIPopupShortcut.ShowNotEnoughResource(true, delegate
				{
					this.OnScrollToCategory(ShopCategory.SHOP_CASH);
				});
			});
			if (!flag2)
			{
				return;
			}
		}
		ShopService.RequestPurchaseShopProduct(this.id, new ShopService.OnResultPurchase(this.OnProductBuyResult), 0, productCount);
	}

	protected virtual bool IsGearItem()
	{
		return false;
	}

	/// <summary>
	/// Does nothing when no handler was set through SetOnScrollToCategory.
	/// </summary>
	protected void OnScrollToCategory(ShopCategory category)
	{
		if (this.onScrollToCategory != null)
		{
			this.onScrollToCategory(category);
		}
	}

	protected virtual int GetProductCount(bool rotationPackage = false)
	{
		return 1;
	}

	/// <summary>
	/// Success redraws the slot. A user-cancelled in-app purchase is ignored without a popup, and
	/// any other failure shows the server-request-failed popup.
	/// </summary>
	protected void OnProductBuyResult(MaldivesResult result, DateTime expiredDateTime, List<RotationProductData> rotation = null)
	{
		if (result.isSuccess)
		{
			this.RefreshSlotUI(rotation);
		}
		else if (!result.Equals(MaldivesUnity.Consts.ClientErrorResultCode.InAppPurchaseCancel))
		{
			UIPopupShortcut.CreateServerRequestFailed(result, null);
		}
	}

	public void Refresh()
	{
		this.RefreshSlotUI();
	}

	/// <summary>
	/// Sold-out is evaluated again before the redraw, so a product bought up to its limit gets the
	/// overlay straight away.
	/// </summary>
	private void RefreshSlotUI(List<RotationProductData> listData)
	{
		this.ShowSoldOut();
		this.RefreshSlotUI();
	}

	/// <summary>
	/// For schedule-sale packages the flag is set only when every CRM event product is sold out,
	/// e.g. 3 of 3; an empty list also counts, since 0 equals 0. All categories other than NONE and
	/// GACHA_SHOP always set it. The flag is passed as SoldOut's preparing argument.
	/// </summary>
	private void ShowSoldOut()
	{
		bool flag = false;
		bool soldOut = false;
		if (this.type == ShopCategory.SCHEDULE_SALE_PACKAGE)
		{
			int num = 0;
			List<ShopBaseData> crmEventData = MonoSingleton<PCDataManager>.instance.crmEventData;
			using (List<ShopBaseData>.Enumerator enumerator = crmEventData.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (this.IsSoldOut(enumerator.Current.productID))
					{
						num++;
					}
				}
			}
			if (num == crmEventData.Count)
			{
				flag = true;
			}
		}
		else if (this.type != ShopCategory.NONE && this.type != ShopCategory.GACHA_SHOP)
		{
			flag = true;
		}
		soldOut = this.IsSoldOut(this.id);
		this.SoldOut(soldOut, flag);
	}

	protected virtual bool IsSoldOut(int id)
	{
		return false;
	}

	protected virtual void RefreshSlotUI()
	{
	}

	/// <summary>
	/// isSoldOut is what subclasses consult to block buying and to switch the timer text.
	/// </summary>
	public void SoldOut(bool soldOut, bool preparing = true)
	{
		this.ShowSoldOut(soldOut);
		this.isSoldOut = soldOut;
	}

	/// <summary>
	/// The overlay and the button change together: showing sold-out disables the button, and hiding
	/// it enables the button again.
	/// </summary>
	protected void ShowSoldOut(bool visible)
	{
		NGUITools.SetActive(this.soldOut, visible, false);
		if (this.itemButton != null)
		{
			this.itemButton.isEnabled = !visible;
		}
	}

	public virtual void OnClickBuyItem()
	{
		this.BuyItem(false);
	}

	public virtual void UpdateTime()
	{
	}

	/// <summary>
	/// A missing string ID gives empty text, so the label is hidden instead of showing the raw ID.
	/// </summary>
	protected void SetLabel(UILabelHelper label, string strID)
	{
		string text = string.Empty;
		if (StringTable.Instance.IsExist(strID))
		{
			text = StringTable.Instance.GetItem(strID);
		}
		this.SetLabelText(label, text);
	}

	protected void SetLabel(UILabel label, string strID)
	{
		string text = string.Empty;
		if (StringTable.Instance.IsExist(strID))
		{
			text = StringTable.Instance.GetItem(strID);
		}
		this.SetLabelText(label, text);
	}

	/// <summary>
	/// Null or empty text deactivates the label's GameObject, and non-empty text reactivates it, so
	/// a label hidden earlier reappears on a later refresh.
	/// </summary>
	protected void SetLabelText(UILabelHelper label, string str)
	{
		if (label == null)
		{
			return;
		}
		bool flag = !string.IsNullOrEmpty(str);
		label.gameObject.SetActive(flag);
		if (!flag)
		{
			return;
		}
		label.DoRefresh(new object[]
		{
			str
		});
	}

	protected void SetLabelText(UILabel label, string str)
	{
		if (label == null)
		{
			return;
		}
		bool flag = !string.IsNullOrEmpty(str);
		label.gameObject.SetActive(flag);
		if (!flag)
		{
			return;
		}
		label.text = str;
	}

	/// <summary>
	/// Uses the price string from MaldivesPurchase when it knows this product ID; otherwise it
	/// falls back to the row's price type and amount.
	/// </summary>
	protected void SetPrice(IPurchasable data)
	{
		Pelvedex.Store.Logic.ProductInfo productInfo = MaldivesPurchase.Instance.GetProductInfo(data.productID);
		if (productInfo != null)
		{
			this.SetPrice(productInfo.price);
		}
		else
		{
			this.SetPrice(data.priceType, data.priceAmount);
		}
	}

	private void SetPrice(string price)
	{
		if (this.priceItem != null)
		{
			this.priceItem.SetPrice(price);
		}
	}

	protected void SetPrice(string priceType, int price)
	{
		if (this.priceItem != null)
		{
			this.priceItem.SetPrice(priceType, price);
		}
	}

	/// <summary>
	/// Unlike SetLabel, the notice ID is looked up without an existence check. When the notice is
	/// hidden, the label keeps its old text.
	/// </summary>
	protected void SetNotice(UILabel noticeLabel, GameObject noticeObject, string notice)
	{
		if (string.IsNullOrEmpty(notice))
		{
			if (noticeObject != null)
			{
				noticeObject.SetActive(false);
			}
		}
		else
		{
			string item = StringTable.Instance.GetItem(notice);
			if (noticeObject != null)
			{
				noticeObject.SetActive(true);
			}
			if (noticeLabel != null)
			{
				noticeLabel.text = item;
			}
		}
	}

	protected void SetBackGround(UIGearListItemBackground bg, Rarity grade)
	{
		if (bg == null)
		{
			return;
		}
		bg.SetBackground(grade);
	}

	/// <summary>
	/// A null or empty sprite name keeps whatever sprite the prefab already had.
	/// </summary>
	protected void SetBackGround(UISprite bg, string bgName)
	{
		if (bg == null || string.IsNullOrEmpty(bgName))
		{
			return;
		}
		bg.spriteName = bgName;
	}

	[SerializeField]
	private ShopCategory slotType;

	[SerializeField]
	protected UITexture itemTexture;

	[SerializeField]
	private GameObject soldOut;

	[SerializeField]
	private UIPriceItem priceItem;

	[SerializeField]
	private UICustomButton itemButton;

	[SerializeField]
	private UIWidget sizeWidget;

	/// <summary>
	/// Price data read by the buy checks; subclasses fill it from their table rows.
	/// </summary>
	protected UIShopProductBase.ProductInfo productInfo;

	private UIShopPanel.OnScrollToCategory onScrollToCategory;

	/// <summary>
	/// Product ID given to Init, used for table lookups, sold-out checks and purchase requests.
	/// </summary>
	protected int id;

	protected bool isSoldOut;

	protected ShopProductData shopProductData;

	/// <summary>
	/// Price fields copied from a table row. A priceType of "C" makes IsCash true, and a
	/// priceItemId equal to the gift-ticket item ID makes IsGiftReceit true.
	/// </summary>
	public struct ProductInfo
	{
		public void SetProductInfo(ShopBaseData data)
		{
			this.price = data.priceAmount;
			this.priceType = data.priceType;
			this.priceItemId = data.priceItemId;
		}

		public bool IsCash()
		{
			return !string.IsNullOrEmpty(this.priceType) && this.priceType.Equals("C");
		}

		public bool IsGiftReceit()
		{
			return this.priceItemId == ConsumeItemTable.Instance.GetGiftReceitItemID();
		}

		public int price;

		public string priceType;

		public int priceItemId;
	}
}
