/*
 * Lists the Category values of the shop tables; XmlSerializer matches enum names exactly, so NONE
 * and None are different categories.
 */
namespace Marlboro.Shop
{
	// The shop's categories (tabs and product kinds).
	public enum ShopCategory
	{
		ROT,
		ITEM,
		BOX,
		COSTUMEBOX,
		TICKET,
		CHARGE,
		SUBSCRIPTION_ITEM,
		SHOP_MONTHLY_RESET,
		SHOP_CASH,
		SHOP_GOLD,
		SCHEDULE_SALE_PACKAGE,
		NONE,
		GACHA_SHOP,
		None,
		CRM_SALE,
		IAP_CATEGORY_BEST,
		IAP_CATEGORY_EB,
		IAP_CATEGORY_BP,
		CRMProduct,
		HardCurrency,
		SoftCurrency,
		Package,
		DC,
	}
}
