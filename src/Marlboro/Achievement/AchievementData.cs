using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.Rewards;

namespace Marlboro.Achievement
{
	// An achievement or mission: <Data ID="1" Type="ARCADE_MATCH_WIN" Value="1" SubCondition="101"
	// MissionType="Continue" Tab="1" Success="Manual" Unlock="2" RewardPackageID="10" Alarm="false"
	// TitleStringID=".." DescStringID=".."/>: what it counts and how much (Value; for a collection the
	// collection's id), its extra condition (an NPC, a level, a grade...), where it shows, the one it
	// unlocks when done, and its rewards.
	public class AchievementData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int AchievementID;

		[XmlAttribute("Type")] public AchievementType AchievementType;
		[XmlAttribute("Value")] public string AchievementValue;
		[XmlAttribute("SubCondition")] public string SubCondition;
		[XmlAttribute("MissionType")] public MissionType missionType;
		[XmlAttribute("Tab")] public int Tab;
		[XmlAttribute("Success")] public AchievementSuccessType SuccessType;
		[XmlAttribute("Unlock")] public int UnlockID;
		[XmlAttribute("RewardPackageID")] public int reward_package_id;
		[XmlAttribute("Alarm")] public bool Alarm;
		[XmlAttribute("Shortcut")] public string Shortcut;
		[XmlAttribute("TitleStringID")] public string TitleStringID;
		[XmlAttribute("DescStringID")] public string DescStringID;

		[XmlIgnore]
		public List<RewardItem> Rewards
		{
			get { return reward_package_id > 0 ? RewardTable.Instance.GetPackageItem(reward_package_id) : new List<RewardItem>(); }
		}
	}
}
