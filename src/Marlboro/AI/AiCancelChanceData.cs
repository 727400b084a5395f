using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The chances (in percent) that the AI cancels its jab, hook or uppercut:
	// <CancelChance ID="1" Jab="10" Hook="20" Uppercut="30"/>.
	public class AiCancelChanceData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;

		[XmlAttribute("Jab")] public int jab;
		[XmlAttribute("Hook")] public int hook;
		[XmlAttribute("Uppercut")] public int uppercut;

		// The chance of the attack type at index (type - 1) as 0..1; 0 outside the three.
		public float GetChance01(int index)
		{
			switch (index)
			{
				case 0: return jab * 0.01f;
				case 1: return hook * 0.01f;
				case 2: return uppercut * 0.01f;
				default: return 0f;
			}
		}
	}
}
