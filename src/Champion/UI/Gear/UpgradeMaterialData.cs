using System.Xml.Serialization;

namespace Champion.UI.Gear
{
	// A material a gear's grade-up takes: <Material ID="5001" Count="3"/>.
	public class UpgradeMaterialData
	{
		[XmlAttribute("ID")] public int MaterialId;
		[XmlAttribute("Count")] public int Count;
	}
}
