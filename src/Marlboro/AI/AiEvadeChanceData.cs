using System.Xml.Serialization;

namespace Marlboro.AI
{
	// A default evade chance of an evade set: <EvadeChance ID="1" Attack="Jab_L" Chance="0.3"/>; the
	// attack is an attack id or an attack type's name.
	public class AiEvadeChanceData
	{
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("Attack")] public string attack;
		[XmlAttribute("Chance")] public float chance;
	}
}
