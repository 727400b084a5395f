/*
 * Holds the clan reward table's three lists as read from XML. ClanRewardTable looks up the daily
 * rows as its keyed items and copies the other two lists in OnLoad.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Marlboro.Xml;

namespace Marlboro.Clan
{
	/// <summary>
	/// &lt;ClanRewardTable&gt;&lt;DailyRewards&gt;&lt;Data .../&gt;&lt;/DailyRewards&gt;&lt;DonationRewards&gt;...&lt;/DonationRewards&gt;
	/// &lt;SeasonRewards&gt;...&lt;/SeasonRewards&gt;&lt;/ClanRewardTable&gt;
	/// </summary>
	[XmlRoot("ClanRewardTable")]
	public class ClanRewardContainer
	{
		/// <summary>
		/// Keyed by TierGrade; GetDailyClanReward takes the row of the highest grade not above the
		/// player's.
		/// </summary>
		[XmlList]
		[XmlArray("DailyRewards"), XmlArrayItem("Data", typeof(DailyClanRewardData))]
		public List<DailyClanRewardData> dailyRewards = new List<DailyClanRewardData>();

		/// <summary>
		/// A Level may have several rows, one for each tier grade.
		/// </summary>
		[XmlArray("DonationRewards"), XmlArrayItem("Data", typeof(ClanDonationRewardData))]
		public List<ClanDonationRewardData> donationRewards = new List<ClanDonationRewardData>();

		/// <summary>
		/// These may come in any order, since OnLoad sorts them by cycle, then by rank.
		/// </summary>
		[XmlArray("SeasonRewards"), XmlArrayItem("Data", typeof(SeasonCycleRewardData))]
		public List<SeasonCycleRewardData> seasonRewards = new List<SeasonCycleRewardData>();
	}
}
