using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// A skill slot a preset can have and what opening it costs: <Slot SlotIdx=".." PriceType=".." Price=".." IsShow=".."/>.
	// The slots are in the order they are opened.
	public class SkillSlotItemData
	{
		[XmlAttribute("SlotIdx")] public int SlotIdx;
		[XmlAttribute("PriceType")] public string PriceType;
		[XmlAttribute("Price")] public int Price;
		// Whether the skill tree shows the slot (the stance slot has a place of its own).
		[XmlAttribute("IsShow")] public bool IsShow = true;
	}
}
