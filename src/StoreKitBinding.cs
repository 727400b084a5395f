/// <summary>
/// Product lookups and purchases do nothing and raise no callbacks.
/// </summary>
public class StoreKitBinding
{
	public static void requestProductData( string[] productIdentifiers )
	{
	}

	public static void purchaseProduct( string productIdentifier, int quantity )
	{
	}
}
