/*
 * Handler type of IStoreLogic.onRequestProductsInfoOk; it receives the market's products as a list
 * of ProductInfo.
 */
using System.Collections.Generic;

namespace Pelvedex.Store.Logic
{
	public delegate void RequestProductsInfoOk(List<ProductInfo> products);
}
