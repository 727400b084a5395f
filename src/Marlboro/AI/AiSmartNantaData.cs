using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The defensive (smart nanta) module: how long it runs, its cool time, and how the block meter that
	// starts it grows with each blocked hit and falls per second.
	public class AiSmartNantaData
	{
		[XmlAttribute("ModuleTime")] public float moduleTime = 3f;
		[XmlAttribute("CoolTime")] public float coolTime = 3f;
		[XmlAttribute("BlockMeterAdd")] public float blockMeterAdd;
		[XmlAttribute("BlockMeterReduce")] public float blockMeterReduce;
	}
}
