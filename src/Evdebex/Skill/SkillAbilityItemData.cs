using System.Xml.Serialization;

namespace Evdebex.Skill
{
	// One level of a skill ability: <Ability Ability_ID=".." Level=".." AbilityType=".." AbilityValue=".." .../>.
	// A skill names its abilities by id; each id has a row per level (0 up to its maximum), with the value the
	// ability has at that level and what raising it to that level costs.
	public class SkillAbilityItemData
	{
		[XmlAttribute("Ability_ID")] public int Ability_ID;
		[XmlAttribute("Level")] public int Level;
		[XmlAttribute("AbilityType")] public SkillAbilityType AbilityType;
		[XmlAttribute("AbilityValue")] public float AbilityValue;
		// The string ids of the ability's name and of its description (a format taking StringFactorNum values), and
		// its icon's sprite.
		[XmlAttribute("Ability_Title")] public string Ability_Title;
		[XmlAttribute("Ability_ImgName")] public string Ability_ImgName;
		[XmlAttribute("DescStringID")] public string DescStringID;
		[XmlAttribute("StringFactorNum")] public int StringFactorNum;
		// The price of raising the ability to this level ("G" gold, "C" cash) and the training time it takes.
		[XmlAttribute("UpgradePriceType")] public string UpgradePriceType;
		[XmlAttribute("UpgradePriceValue")] public int UpgradePriceValue;
		[XmlAttribute("UpgradeSeconds")] public int UpgradeSeconds;

		// The value as shown to the player: a stat ability's levels turned into the stat's value.
		public float GetAbilityValue()
		{
			return SkillExtension.GetAbilityValue(this);
		}
	}
}
