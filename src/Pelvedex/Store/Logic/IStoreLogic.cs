using System;

using MaldivesUnity;

namespace Pelvedex.Store.Logic
{
	/// <summary>
	/// The device store's side of an in-app purchase (StoreLogic over the market's billing library): the
	/// market's products with their prices, a purchase, and the restore of purchases left unfinished.
	/// </summary>
	public interface IStoreLogic
	{
		event RequestProductsInfoOk onRequestProductsInfoOk;

		event ReqeustProductsInfoFailed onRequestProductsInfoFailed;

		event Action<MaldivesResult> onPurchase;

		void EnableLogic(string gameToken);

		void RequestProductsInfo();

		void Purchase(string gameToken, string marketProductId, int productIdx, int packagedId);

		ProductInfo GetProductInfo(int productId);

		void RestorePenidngPurchasedItem(Action onRestoreStart, Action onRestoreSuccess, Action<string> onRestoreFail);

		bool NeedRestorePendingPurchasedItem();
	}
}
