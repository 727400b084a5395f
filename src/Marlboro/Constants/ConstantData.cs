using System.Xml.Serialization;

namespace Marlboro.Constants
{
	// One constant: <Data Type="Round_Time" Value="180"/>.
	public class ConstantData
	{
		[XmlKey]
		[XmlAttribute("Type")] public ConstantsType type;

		[XmlAttribute("Value")] public double value;
	}
}
