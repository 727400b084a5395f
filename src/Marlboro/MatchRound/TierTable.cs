using System.Collections.Generic;

namespace Marlboro.MatchRound
{
	// The tiers of the trophy ladder by tier number; a trophy count is in the highest tier it reaches.
	public class TierTable : Marlboro.Xml.BaseTable<int, TierData, TierContainer, TierTable>
	{
		private readonly List<TierData> tierList = new List<TierData>();

		// The tiers, lowest first.
		public List<TierData> TierList
		{
			get { return tierList; }
		}

		protected override void OnLoad(TierContainer loaded)
		{
			tierList.Clear();
			base.OnLoad(loaded);
			tierList.AddRange(Items.Values);
			tierList.Sort((a, b) => a.TierTrophy != b.TierTrophy ? a.TierTrophy.CompareTo(b.TierTrophy) : a.TierKey.CompareTo(b.TierKey));
		}

		private int FindIndex(int trophy)
		{
			int found = 0;
			for (int i = 0; i < tierList.Count; i++)
			{
				if (tierList[i].TierTrophy > trophy)
				{
					break;
				}
				found = i;
			}
			return found;
		}

		// The tier of the trophy count, moved up (or down) by offset tiers within the ladder; null
		// when the table has no tiers.
		public TierData GetBoxData(int trophy, int offset = 0)
		{
			if (tierList.Count == 0)
			{
				return null;
			}
			int index = FindIndex(trophy) + offset;
			if (index < 0)
			{
				index = 0;
			}
			if (index >= tierList.Count)
			{
				index = tierList.Count - 1;
			}
			return tierList[index];
		}

		// The tier number of the trophy count (1 when the table has no tiers).
		public int GetMyTier(int trophy)
		{
			TierData tier = GetBoxData(trophy);
			return tier != null ? tier.TierKey : 1;
		}
	}
}
