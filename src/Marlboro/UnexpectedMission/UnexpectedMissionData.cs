using System.Xml.Serialization;

namespace Marlboro.UnexpectedMission
{
	// The bonus of an unexpected mission of a difficulty group: <Data Group="1" NpcMission="5" LootRate="0.25"
	// TrophyRate="0.1"/>: the extra share of gold looted and of trophies won when it is done.
	public class UnexpectedMissionData
	{
		[XmlAttribute("Group")] public byte DifficultGroup;
		[XmlAttribute("NpcMission")] public int NpcMission_Idx;
		[XmlAttribute("LootRate")] public float RewardLootRate;
		[XmlAttribute("TrophyRate")] public float RewardTrophyRate;
	}
}
