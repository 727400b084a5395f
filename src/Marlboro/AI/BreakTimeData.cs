using System.Xml.Serialization;

namespace Marlboro.AI
{
	// The weights of an NPC's break-time choices: recover HP, raise rage, or go on to the next round.
	public class BreakTimeData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;

		[XmlAttribute("WeightHP")] public int weightHP;
		[XmlAttribute("WeightRage")] public int weightRage;
		[XmlAttribute("WeightNextRound")] public int weightNextRound;
	}
}
