using System.Xml.Serialization;

namespace Marlboro.Vip
{
	// What a sponsor's grade gives and the achievement that unlocks it: <Option Grade="Bronze" Unlock="2001" Value="5" Duration="3"/> (Duration: seconds the effect lasts).
	public class VipOptionData
	{
		[XmlAttribute("Grade")] public VipGradeType grade;
		[XmlAttribute("Unlock")] public int unlockId;
		[XmlAttribute("Value")] public int value;
		[XmlAttribute("Duration")] public float duration;
	}
}
