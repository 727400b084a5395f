/*
 * Holds the fields of one store product, with price and currency texts formatted per culture. Both
 * parsers and ToString return null, so no product or list is built from JSON or dictionaries.
 */
using System.Collections.Generic;


public class StoreKitProduct
{
	public string productIdentifier;
	public string title;
	public string description;
	public string price; // culture variant
	public string currencySymbol; // culture variant
	public string currencyCode;
	public string formattedPrice; // culture variant
	public string countryCode;
	public string downloadContentVersion;
	public bool downloadable;

	public List<long> downloadContentLengths = new List<long>();




	public static List<StoreKitProduct> productsFromJson( string json )
	{
		return null;
	}


	public static StoreKitProduct productFromDictionary( Dictionary<string,object> ht )
	{
		return null;
	}

	public override string ToString()
	{
		return null;
	}
}
