/*
 * Holds the in-app purchase rows, each mapping a product id to its store ids; InAppPurchaseTable
 * names this class as its container type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// <InAppPurchaseTable><InAppPurchases><Data .../>...</InAppPurchases></InAppPurchaseTable>
	[XmlRoot("InAppPurchaseTable")]
	public class InAppPurchaseContainer
	{
		[XmlList]
		[XmlArray("InAppPurchases"), XmlArrayItem("Data", typeof(InAppPurchaseData))]
		public List<InAppPurchaseData> items = new List<InAppPurchaseData>();
	}
}
