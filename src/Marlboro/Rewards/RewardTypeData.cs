using System.Xml.Serialization;

namespace Marlboro.Rewards
{
	// How a kind of reward shows: <Data Type="B" Icon="top_money" DescID="Common_Reward_Gold" Sort="2"/>.
	public class RewardTypeData
	{
		[XmlAttribute("Type")] public string type;
		[XmlAttribute("Icon")] public string icon;
		[XmlAttribute("DescID")] public string descID;
		[XmlAttribute("Sort")] public int sort;
	}
}
