/*
 * Handler type of IStoreLogic.onRequestProductsInfoFailed; it receives the error text of a failed
 * product request.
 */
namespace Pelvedex.Store.Logic
{
	public delegate void ReqeustProductsInfoFailed(string error);
}
