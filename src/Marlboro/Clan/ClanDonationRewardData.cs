using System.Xml.Serialization;

namespace Marlboro.Clan
{
	/// <summary>
	/// A donation level of the clan box: the donation points the clan needs for it (TotalPoint) and the reward
	/// package the box gives a player of a league tier grade.
	/// &lt;Data Level=".." TotalPoint=".." TierGrade=".." PackageID=".."/&gt;
	/// </summary>
	public class ClanDonationRewardData
	{
		[XmlAttribute("Level")] public int Level;
		[XmlAttribute("TotalPoint")] public long TotalPoint;
		[XmlAttribute("TierGrade")] public int TierGrade;
		[XmlAttribute("PackageID")] public int PackageID;
	}
}
