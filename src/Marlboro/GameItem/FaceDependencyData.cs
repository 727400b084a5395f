using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// What a face brings with it: its default hair, moustache and accessory, and its shape animation.
	// <Data Face="2101" Hair="2201" Mustache="2301" Acc="2401" ShapeAnim="..."/>
	public class FaceDependencyData
	{
		[XmlAttribute("Face")] public int faceItemID;
		[XmlAttribute("Hair")] public int defaultHairID;
		[XmlAttribute("Mustache")] public int defaultMustacheID;
		[XmlAttribute("Acc")] public int defaultAccID;
		[XmlAttribute("ShapeAnim")] public string shapeAnimName;

		// The item the face brings for a dependent costume part (moustache, accessory, hair); null for a part
		// that doesn't depend on the face.
		public int? this[CostumeType type]
		{
			get
			{
				switch (type)
				{
				case CostumeType.FaceSection:
					return defaultMustacheID;
				case CostumeType.Dependency:
					return defaultAccID;
				case CostumeType.Head:
					return defaultHairID;
				default:
					return null;
				}
			}
		}
	}
}
