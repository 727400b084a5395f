using System.Xml.Serialization;

namespace Marlboro.AI
{
	// When the AI throws its mega punch: the chance grows as its rage gauge and its DP fall,
	// (1 - x)^gradient * sensitivity for each.
	public class AiMegaPunchData
	{
		[XmlAttribute("RageGradient")] public float rageGradient = 1f;
		[XmlAttribute("RageSensitivity")] public float rageSensitivity;
		[XmlAttribute("DpGradient")] public float dpGradient = 1f;
		[XmlAttribute("DpSensitivity")] public float dpSensitivity;
	}
}
