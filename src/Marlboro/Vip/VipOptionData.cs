using System.Xml.Serialization;

namespace Marlboro.Vip
{
	// What a sponsor's grade gives and the collection that unlocks it: <Option Grade="Bronze" Unlock="10" Value="5" Duration="3"/> (Duration: seconds the effect lasts).
	public class VipOptionData
	{
		[XmlAttribute("Grade")] public VipGradeType grade;
		[XmlAttribute("Unlock")] public int unlockId;
		[XmlAttribute("Value")] public int value;
		[XmlAttribute("Duration")] public float duration;
	}
}
