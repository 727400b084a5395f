using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The chances of a fake attack and of cancelling an attack (the fake chance is recomputed from the
	// opponent's play log when there is one).
	public class AiFakeAttackData
	{
		public static readonly AiModuleType[] TargetModules = new AiModuleType[] { AiModuleType.FakeAttack, AiModuleType.RandomAction };

		[XmlAttribute("FakeChance")] public float fakeChance;
		[XmlAttribute("CancelAttackChance")] public float cancelAttackChance;
	}
}
