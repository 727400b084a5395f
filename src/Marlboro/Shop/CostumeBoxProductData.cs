using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A costume box sold in the shop.
	public class CostumeBoxProductData : BoxProductData
	{
	}
}
