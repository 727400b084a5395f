using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.Rewards;

namespace Marlboro.Tutorial
{
	// An in-game tutorial: <Data ID="CharLobby" Next="InGameNpc01" Prefab="Tutorial_CharLobby" Skip="false"
	// AdvanceRewardPackageID="0"/>: the view it shows, the tutorial that follows it, whether it is done
	// as soon as it begins, and the rewards given ahead of it.
	public class TutorialData
	{
		[XmlKey]
		[XmlAttribute("ID")] public TutorialID TutorialID;

		[XmlAttribute("Next")] public TutorialID NextTutorialID;
		[XmlAttribute("Prefab")] public string PrefabName;
		[XmlAttribute("Skip")] public bool Skip;
		[XmlAttribute("AdvanceRewardPackageID")] public int advanceRewardPackageId;

		[XmlIgnore]
		public List<RewardItem> AdvanceRewards
		{
			get { return advanceRewardPackageId > 0 ? RewardTable.Instance.GetPackageItem(advanceRewardPackageId) : new List<RewardItem>(); }
		}
	}
}
