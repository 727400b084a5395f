using Champion.UI;
using Marlboro.GameItem;
using Marlboro.Shop;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// Slot for a product of the rotating shop (ShopCategory.ROT): the product row's glove, its grade,
/// main option and price, and how many of it were bought of the most allowed. A tap opens the
/// rotation popup (UIPopupShortcut.ShowRotationItem) whose buttons buy one or all that are left.
/// </summary>
public class UIShopProductRotation : UIShopProductBase
{
	/// <summary>
	/// What the rotation popup shows of the product.
	/// </summary>
	public class RotationProductInfo
	{
		public string productImage;

		public string productTypeName;

		public Rarity productGrade;

		public string productItemName;

		public string productOptionName;

		public string productOptionValue;

		public MainOptionType gloveType;

		public int productBuyCount;

		public int productBuyCountMax;
	}

	[SerializeField]
	private UILabel itemName;

	[SerializeField]
	private UILabel buyCountLabel;

	[SerializeField]
	private UIGearListItemBackground bg;

	private readonly RotationProductInfo rotationInfo = new RotationProductInfo();

	protected override bool Init(int id, ShopCategory category)
	{
		RotationProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as RotationProductData;
		if (data == null)
		{
			return false;
		}
		bool result = base.Init(id, category);
		productInfo.SetProductInfo(data);
		Fill(data);
		return result;
	}

	protected override void RefreshSlotUI()
	{
		RotationProductData data = ShopPurchaseTable.Instance.GetPurchaseData(id) as RotationProductData;
		if (data == null)
		{
			return;
		}
		productInfo.SetProductInfo(data);
		Fill(data);
	}

	protected override bool IsSoldOut(int productId)
	{
		RotationProductData data = ShopPurchaseTable.Instance.GetPurchaseData(productId) as RotationProductData;
		return data != null && data.buyCountMax > 0 && data.buyCount >= data.buyCountMax;
	}

	protected override bool IsGearItem()
	{
		return true;
	}

	protected override int GetProductCount(bool rotationPackage = false)
	{
		if (!rotationPackage)
		{
			return 1;
		}
		return Mathf.Max(1, rotationInfo.productBuyCountMax - rotationInfo.productBuyCount);
	}

	private void Fill(RotationProductData data)
	{
		GameItemData item = GameItemTable.Instance.GetItemData(data.itemID);
		GearItemData gear = item as GearItemData;
		rotationInfo.productImage = data.icon;
		rotationInfo.productOptionName = string.Empty;
		rotationInfo.productOptionValue = string.Empty;
		rotationInfo.productBuyCount = data.buyCount;
		rotationInfo.productBuyCountMax = data.buyCountMax;
		if (gear != null)
		{
			rotationInfo.productGrade = (Rarity)gear.rarity;
			rotationInfo.productItemName = StringTable.Instance.GetItem(gear.nameID);
			rotationInfo.gloveType = gear.mainOptionType;
			rotationInfo.productTypeName = StringTable.Instance.GetItem(gear.mainOptionTypeString);
		}
		else if (item != null)
		{
			// Any other item (a consumable, a costume) is named by its own name.
			rotationInfo.productItemName = StringTable.Instance.GetItem(item.nameID);
		}

		SetLabelText(itemName, rotationInfo.productItemName);
		SetLabelText(buyCountLabel, string.Format("{0}/{1}", rotationInfo.productBuyCount, rotationInfo.productBuyCountMax));
		SetBackGround(bg, rotationInfo.productGrade);
		if (itemTexture != null && !string.IsNullOrEmpty(data.icon))
		{
			itemTexture.SetTexture(data.icon);
		}
		SetPrice(data);
	}

	/// <summary>
	/// The slot's tap: the rotation popup, whose buttons buy one or every one left.
	/// </summary>
	public void OnClickRotationItem()
	{
		if (isSoldOut)
		{
			return;
		}
		UIPopupShortcut.ShowRotationItem(productInfo, rotationInfo, () => BuyItem(false), () => BuyItem(true));
	}
}
