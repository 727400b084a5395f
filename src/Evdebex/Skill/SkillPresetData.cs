using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// A skill preset: its index, what it is for and what opening it costs. <Preset PresetIdx=".." PresetType=".."
	// PriceType=".." Price=".."/>
	public class SkillPresetData
	{
		[XmlAttribute("PresetIdx")] public byte PresetIdx;
		[XmlAttribute("PresetType")] public SkillPresetType PresetType;
		[XmlAttribute("PriceType")] public string PriceType;
		[XmlAttribute("Price")] public int price;
	}
}
