using System.Xml.Serialization;

namespace Marlboro.AI
{
	// How an AI boxer gets up from a down: the count it rises at (timeMin..timeMax, plus timePenalty per
	// earlier down), how many downs it can rise from (countMin..countMax) and the HP a down costs it.
	public class DownRecoveryData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;

		[XmlAttribute("TimeMin")] public float timeMin;
		[XmlAttribute("TimeMax")] public float timeMax;
		[XmlAttribute("TimePenalty")] public float timePenalty;
		[XmlAttribute("CountMin")] public int countMin;
		[XmlAttribute("CountMax")] public int countMax;
		[XmlAttribute("ReduceHP")] public float reduceHP;
	}
}
