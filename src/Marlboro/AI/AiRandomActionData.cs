using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The weights of the random action module's choices and its idle/block time ranges.
	public class AiRandomActionData
	{
		// The modules whose graphs read these values.
		public static readonly AiModuleType[] TargetModules = new AiModuleType[] { AiModuleType.RandomAction, AiModuleType.SmartNanta };

		[XmlAttribute("Idle")] public float idle;
		[XmlAttribute("Attack")] public float attack;
		[XmlAttribute("Evade")] public float evade;
		[XmlAttribute("Block")] public float block;
		[XmlAttribute("IdleTimeMin")] public float idleTimeMin;
		[XmlAttribute("IdleTimeMax")] public float idleTimeMax;
		[XmlAttribute("BlockTimeMin")] public float blockTimeMin;
		[XmlAttribute("BlockTimeMax")] public float blockTimeMax;
	}
}
