/*
 * Holds one purchase transaction's product, identifiers, base64 receipt, quantity and state. Every
 * JSON and dictionary parser returns null, as does ToString, so no transaction is built from
 * native data.
 */
using System.Collections.Generic;


public class StoreKitTransaction
{
	public string productIdentifier;
	public string transactionIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;
	public StoreKitTransactionState transactionState;


	public static List<StoreKitTransaction> transactionsFromJson( string json )
	{
		return null;
	}


	public static StoreKitTransaction transactionFromJson( string json )
	{
		return null;
	}


	public static StoreKitTransaction transactionFromDictionary( Dictionary<string,object> dict )
	{
		return null;
	}

	public override string ToString()
	{
		return null;
	}
}
