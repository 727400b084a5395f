/*
 * The game shop: the products sold for game money (consumables, charges, gold), their prices, and their
 * purchase. The requests are GameItemService's:
 *   "Gameitem/DownloadGameshopProduct"  PRODUCT_GROUP (0: every group) -> SHOP_PRODUCT [GameShopProduct:
 *                                       ProductID, PriceType ("C" cash, "G" gold), PriceAmount]; sent by Init
 *   "Gameitem/PurchaseGameshopProduct"  PRODUCT_ID -> INVENTORY_ITEM?, CLAN_EXP_INFO?, SHARE_CASH_RESULT?, and
 *                                       the player's changed wealth and profile
 *   "Gameitem/ExchangeGoldByCash"       EXCHANGE_GOLD -> the player's changed wealth and profile
 */
using System.Collections.Generic;

using Marlboro.Stat;

namespace MaldivesUnity
{
	public class MaldivesGameShop : MaldivesBase<MaldivesGameShop>
	{
		/// <summary>
		/// The product group that asks for every group's products.
		/// </summary>
		private const int AllProductGroups = 0;

		private Dictionary<int, GameShopProduct> products = new Dictionary<int, GameShopProduct>();

		public override void Init(Intent it)
		{
			MaldivesGacha.Instance.Init(it);

			this.products.Clear();
			this.isLoaded = false;
			this.isBusy = true;
			GameItemService.RequestDownloadGameshopProduct(MaldivesGameShop.AllProductGroups, (MaldivesResult result, List<GameShopProduct> productList) =>
			{
				this.isBusy = false;
				// Without the products the shop stays unloaded (isLoaded false).
				if (!result.isSuccess)
				{
					return;
				}
				this.products.Clear();
				if (productList != null)
				{
					foreach (GameShopProduct product in productList)
					{
						if (product != null)
						{
							this.products[product.ProductID] = product;
						}
					}
				}
				this.isLoaded = true;
			});
		}

		/// <summary>
		/// The product of that id; null for one the shop doesn't sell.
		/// </summary>
		public GameShopProduct FindProduct(int productId)
		{
			GameShopProduct product;
			this.products.TryGetValue(productId, out product);
			return product;
		}

		/// <summary>
		/// Buys a product; one purchase at a time (isBusy).
		/// </summary>
		public void PurchaseGameShopProduct(int productId, GameItemService.OnPurchaseGameshopProduct callback)
		{
			this.isBusy = true;
			GameItemService.RequestPurchaseGameshopProduct(productId, (result, inven, blackGold, clanExpInfo) =>
			{
				this.isBusy = false;
				if (callback != null)
				{
					callback(result, inven, blackGold, clanExpInfo);
				}
			});
		}

		/// <summary>
		/// Buys that much gold with cash; the server prices it.
		/// </summary>
		public void ExchangeGoldByCash(int gold, GameItemService.OnExchangeGoldByCash callback)
		{
			this.isBusy = true;
			GameItemService.RequestExchangeGoldByCash(gold, (MaldivesResult result) =>
			{
				this.isBusy = false;
				if (callback != null)
				{
					callback(result);
				}
			});
		}
	}
}
