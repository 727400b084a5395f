/*
 * The XML root of the inventory growth steps; InventoryCostTable's default load keys each Data row
 * by its Step.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.UserData
{
	// <InventoryCostTable><Costs><Data .../>...</Costs></InventoryCostTable>
	[XmlRoot("InventoryCostTable")]
	public class InventoryCostContainer
	{
		[XmlList]
		[XmlArray("Costs"), XmlArrayItem("Data", typeof(InventoryCostItem))]
		public List<InventoryCostItem> items = new List<InventoryCostItem>();
	}
}
