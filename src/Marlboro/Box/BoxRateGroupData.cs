using System.Xml.Serialization;

namespace Marlboro.Box
{
	// One line of a box's contents page: what may come out (KindID, a string id), how many (AmountID) and its image.
	public class BoxRateGroupData
	{
		[XmlAttribute("KindID")] public string kindId;
		[XmlAttribute("AmountID")] public string amountId;
		[XmlAttribute("Image")] public string image;
	}
}
