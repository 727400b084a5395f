using System;

using Marlboro.Bill;

namespace Pelvedex.Store
{
	/// <summary>
	/// The game server's side of an in-app purchase (StoreServerWww): the products on sale, a purchase
	/// id for a product, the receipt check that grants it, and the cancel of an unfinished one.
	/// </summary>
	public interface IStoreServer
	{
		event Action<string, string> logPurchaseSuccess;

		void GetProducts(GetProductsCallback callback);

		void GetPurchaseId(GetPurchaseIdRequest param, GetPurchaseIdCallback callback);

		void Purchase(PurchaseRequestParam param, PurchaseCallback callback);

		void PurchaseCancel(PurchaseRequestParam param, CancelPurchaseCallback callback);
	}
}
