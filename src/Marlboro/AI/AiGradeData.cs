using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The AIs an online opponent may get from a trophy count up: ids min..max.
	// <Grade Trophy="0" Min="1" Max="3"/>.
	public class AiGradeData
	{
		[XmlAttribute("Trophy")] public int trophy;
		[XmlAttribute("Min")] public int min;
		[XmlAttribute("Max")] public int max;
	}
}
