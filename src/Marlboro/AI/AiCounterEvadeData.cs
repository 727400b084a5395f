using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The chance to counter after an evade.
	public class AiCounterEvadeData
	{
		public static readonly AiModuleType[] TargetModules = new AiModuleType[] { AiModuleType.CounterEvade };

		[XmlAttribute("CounterChance")] public float counterChance;
	}
}
