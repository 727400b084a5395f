namespace Marlboro.Advertisement
{
	// The search costs by the leader score they start at.
	public class MatchCostTable : global::BaseTable<int, MatchCostData, MatchCostContainer, MatchCostTable>
	{
		// The row of the highest score not above the given one (the lowest row below every score).
		public MatchCostData GetClosestValue(int score)
		{
			MatchCostData best = null;
			MatchCostData lowest = null;
			foreach (MatchCostData data in Items.Values)
			{
				if (data.Score <= score && (best == null || data.Score > best.Score))
				{
					best = data;
				}
				if (lowest == null || data.Score < lowest.Score)
				{
					lowest = data;
				}
			}
			return best ?? lowest;
		}
	}
}
