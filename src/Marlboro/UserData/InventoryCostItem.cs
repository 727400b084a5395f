using System.Xml.Serialization;

namespace Marlboro.UserData
{
	// A step of the inventory's growth: <Data Step="1" Count="100" DeltaCount="10" Price="50"/>: an
	// inventory of Count slots grows by DeltaCount for Price.
	public class InventoryCostItem
	{
		[XmlKey]
		[XmlAttribute("Step")] public byte Step;

		[XmlAttribute("Count")] public int Count;
		[XmlAttribute("DeltaCount")] public int DeltaCount;
		[XmlAttribute("Price")] public int Price;
	}
}
