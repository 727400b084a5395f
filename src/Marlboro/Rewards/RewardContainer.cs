/*
 * Root of the reward XML, holding two independent lists: RewardTable.OnLoad turns packages into
 * lists of rewards per package and rewardTypes into a lookup by type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Rewards
{
	// <RewardTable><Packages><Data PackageID Type ID Value/>...</Packages><RewardTypes><Data Type Icon DescID Sort/>...</RewardTypes></RewardTable>
	[XmlRoot("RewardTable")]
	public class RewardContainer
	{
		/// <summary>
		/// Several rows may share one PackageID; OnLoad groups them in table order.
		/// </summary>
		[XmlArray("Packages"), XmlArrayItem("Data", typeof(RewardPackageData))]
		public List<RewardPackageData> packages = new List<RewardPackageData>();

		[XmlArray("RewardTypes"), XmlArrayItem("Data", typeof(RewardTypeData))]
		public List<RewardTypeData> rewardTypes = new List<RewardTypeData>();
	}
}
