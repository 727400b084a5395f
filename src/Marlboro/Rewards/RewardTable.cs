using System.Collections.Generic;

namespace Marlboro.Rewards
{
	// The reward packages (package id -> its rewards, in table order) and how each kind of reward shows.
	public class RewardTable : global::BaseTable<int, List<RewardItem>, RewardContainer, RewardTable>
	{
		private readonly Dictionary<string, RewardTypeData> types = new Dictionary<string, RewardTypeData>();

		protected override void OnLoad(RewardContainer loaded)
		{
			types.Clear();
			if (loaded == null)
			{
				return;
			}
			foreach (RewardPackageData data in loaded.packages)
			{
				List<RewardItem> list;
				if (!Items.TryGetValue(data.packageID, out list))
				{
					list = new List<RewardItem>();
					Items[data.packageID] = list;
				}
				list.Add(new RewardItem(data.type, data.id, data.value));
			}
			foreach (RewardTypeData data in loaded.rewardTypes)
			{
				if (!string.IsNullOrEmpty(data.type))
				{
					types[data.type] = data;
				}
			}
		}

		// The rewards of a package; none for a package the table lacks.
		public List<RewardItem> GetPackageItem(int packageId)
		{
			List<RewardItem> list;
			return Items.TryGetValue(packageId, out list) ? list : new List<RewardItem>();
		}

		private RewardTypeData FindType(string type)
		{
			RewardTypeData data = null;
			if (type != null)
			{
				types.TryGetValue(type, out data);
			}
			return data;
		}

		// Where a kind of reward sorts in a list; kinds the table lacks go last.
		public int GetSortNum(string type)
		{
			RewardTypeData data = FindType(type);
			return data != null ? data.sort : int.MaxValue;
		}

		public string GetDescId(string type)
		{
			RewardTypeData data = FindType(type);
			return data != null ? data.descID : null;
		}

		public string GetIconName(string type)
		{
			RewardTypeData data = FindType(type);
			return data != null ? data.icon : null;
		}
	}
}
