using MaldivesUnity;
using Marlboro.GameItem;
using Marlboro.StringTable;
using UnityEngine;

/// <summary>
/// The confirmation of a shop list product ("PurchaseInAppPopup", GameItemManager.BuyItem and GiftItem): the
/// product's name (ITEM_DATA) and its price; Buy pays with the product's currency when the player holds enough
/// (else the shortage popup shows) and asks GameItemManager to buy it, for the FRIEND when it is a gift; the
/// PURCHASE_CALLBACK runs once it is bought.
/// </summary>
public class UIPurchaseInAppPopup : UIPopupActivity
{
	[SerializeField]
	private UILabel _name;
	[SerializeField]
	private UILabel _price;
	[SerializeField]
	private UISprite _priceType;

	private InAppItemData _itemData;
	private GameItemManager.PurchaseCallback _purchaseCallback;
	private long? _friend;
	private ShopItemData _shopData;

	public override void OnCreate(Intent it)
	{
		_itemData = it["ITEM_DATA"] as InAppItemData;
		_purchaseCallback = it.Contains("PURCHASE_CALLBACK") ? it["PURCHASE_CALLBACK"] as GameItemManager.PurchaseCallback : null;
		_friend = it.Contains("FRIEND") ? (long?)(long)it["FRIEND"] : null;

		int productId;
		if (_itemData != null && !_itemData.isBill && int.TryParse(_itemData.productID, out productId))
		{
			_shopData = GameItemTable.Instance.GetShopItemData(productId);
		}

		if (_name != null && _itemData != null)
		{
			_name.text = StringTable.Instance.GetItem(_itemData.NameString);
		}
		if (_price != null)
		{
			_price.text = _shopData != null ? _shopData.priceAmount.ToString("n0") : MaldivesPurchase.GetPrice(MaldivesPurchase.Find(_itemData.productID));
		}
		if (_priceType != null)
		{
			_priceType.spriteName = _shopData != null ? MarlboroExtension.GetPriceIconName(_shopData) : string.Empty;
		}
	}

	public override void OnOK()
	{
		base.OnOK();
		if (_itemData == null)
		{
			return;
		}
		if (_shopData != null && !UIPopupShortcut.CheckMoney(_shopData.priceAmount, _shopData.priceType))
		{
			return;
		}
		MonoSingleton<GameItemManager>.instance.RequestBuyInAppItem(_itemData, _friend, _purchaseCallback);
	}

	public override void OnClose()
	{
	}
}
