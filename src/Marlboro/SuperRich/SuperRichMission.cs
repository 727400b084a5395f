using System.Xml.Serialization;

namespace Marlboro.SuperRich
{
	// A mission of a staff mission set: <Mission ID="11" Staff="1" Order="1" Kind="HOW_MANY_BEDOWN" Value="2"
	// Name="SuperRich_Mission_Bedown" RewardType="B" Reward="500" BetType="N" BetValue="0"/>: what it asks,
	// its reward, and what the player bets on it ("N": nothing).
	public class SuperRichMission
	{
		[XmlAttribute("ID")] public int Id;
		[XmlAttribute("Staff")] public int staffMissionId;
		[XmlAttribute("Order")] public int Order;
		[XmlAttribute("Kind")] public eSuperRichMissionKind MissionKind;
		[XmlAttribute("Value")] public int MissionValue;
		[XmlAttribute("Name")] public string MissionName;
		[XmlAttribute("RewardType")] public string RewardType;
		[XmlAttribute("Reward")] public int Reward;
		[XmlAttribute("BetType")] public string BetType = "N";
		[XmlAttribute("BetValue")] public int BetValue;
	}
}
