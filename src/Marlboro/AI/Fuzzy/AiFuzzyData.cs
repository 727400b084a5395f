using System.Xml.Serialization;

namespace Marlboro.AI.Fuzzy
{
	// An AI's fuzzy settings: its fuzzy table, how often the module and the values are updated, and how
	// fast the damage and evade values rise with each hit taken or evade and fall per second.
	public class AiFuzzyData
	{
		[XmlAttribute("FuzzyId")] public int fuzzyId;
		[XmlAttribute("ModuleTime")] public float moduleTime;
		[XmlAttribute("ValueTime")] public float valueTime;
		[XmlAttribute("DamageAdd")] public float damageAdd;
		[XmlAttribute("DamageReduce")] public float damageReduce;
		[XmlAttribute("EvadeAdd")] public float evadeAdd;
		[XmlAttribute("EvadeReduce")] public float evadeReduce;
	}
}
