using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// A scar texture a part may wear: <Scar PartsName="face_01" FileName="Textures/scar_01"/>.
	public class ScarData
	{
		[XmlAttribute("PartsName")] public string PartsName;
		[XmlAttribute("FileName")] public string FileName;
	}
}
