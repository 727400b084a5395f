using System.Xml.Serialization;

namespace Marlboro.Clan
{
	/// <summary>
	/// A band of the clan season ranking's rewards: the ranks after the previous row's SeasonRank up to this
	/// one get the package (sent as mail of MailSubTypeNum), shown with up to three pictures and texts, under
	/// the season's banner. The rows of a season cycle repeat every so many seasons.
	/// &lt;Data SeasonCycle SeasonRank MailSubTypeNum PackageID BannerImg RewardImg1..3 RewardString1..3/&gt;
	/// </summary>
	public class SeasonCycleRewardData
	{
		[XmlAttribute("SeasonCycle")] public int SeasonCycle;
		[XmlAttribute("SeasonRank")] public int SeasonRank;
		[XmlAttribute("MailSubTypeNum")] public int MailSubTypeNum;
		[XmlAttribute("PackageID")] public int PackageID;
		[XmlAttribute("BannerImg")] public string BannerImg;
		[XmlAttribute("RewardImg1")] public string RewardImg1;
		[XmlAttribute("RewardImg2")] public string RewardImg2;
		[XmlAttribute("RewardImg3")] public string RewardImg3;
		[XmlAttribute("RewardString1")] public string RewardString1;
		[XmlAttribute("RewardString2")] public string RewardString2;
		[XmlAttribute("RewardString3")] public string RewardString3;
	}
}
