/*
 * XML rows read through attributes. PartsBodyData names the file used for one body type within a
 * body shape. PartsBodyMaterialData names the matcap texture file for a body shape.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public class PartsBodyData{

	[XmlAttribute("BodyShapeName")]
	public string BodyShapeName { get; set; }

	[XmlAttribute("BodyType")]
	public string BodyType { get; set; }

	[XmlAttribute("FileName")]
	public string FileName { get; set; }

	public override string ToString ()
	{
		return string.Format ("{0}: {1}", BodyType, FileName);
	}
}

public class PartsBodyMaterialData{

	[XmlAttribute("BodyShapeName")]
	public string BodyShapeName { get; set; }

	[XmlAttribute("Matcap")]
	public string MatcapFileName { get; set; }
}
