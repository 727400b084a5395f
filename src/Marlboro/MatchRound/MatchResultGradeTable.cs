namespace Marlboro.MatchRound
{
	// The grades of the match result scale by index, lowest first.
	public class MatchResultGradeTable : Marlboro.Xml.BaseTable<int, MatchResultGradeData, MatchResultGradeContainer, MatchResultGradeTable>
	{
		public MatchResultGradeData GetItem(int index)
		{
			return Get(index);
		}

		// The index of the highest grade whose score the match's score reaches (0 below every grade).
		public int GetGradeIndex(float score)
		{
			int found = 0;
			float best = float.MinValue;
			foreach (MatchResultGradeData data in Items.Values)
			{
				if (data.Score <= score && data.Score >= best)
				{
					best = data.Score;
					found = data.Index;
				}
			}
			return found;
		}
	}
}
