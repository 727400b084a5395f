using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The idle time range of the evade-and-attack module.
	public class AiEvadeAttackData
	{
		public static readonly AiModuleType[] TargetModules = new AiModuleType[] { AiModuleType.EvadeAttack };

		[XmlAttribute("IdleTimeMin")] public float idleTimeMin;
		[XmlAttribute("IdleTimeMax")] public float idleTimeMax;
	}
}
