namespace Marlboro.Bill
{
	// The products the store server sells (ok false when it could not tell).
	public delegate void GetProductsCallback(bool ok, GetProductsResponse response);
}
