/*
 * Groups the loaded step rows by id, so that each id's steps keep their file order.
 */
using System.Collections.Generic;

namespace Marlboro.AI.Pattern
{
	// The AI's attack patterns: pattern id -> its steps in order.
	public class AiPatternTable : Marlboro.Xml.BaseTable<int, List<AiPatternData>, AiPatternContainer, AiPatternTable>
	{
		protected override void OnLoad(AiPatternContainer loaded)
		{
			// A null container adds nothing.
			if (loaded == null)
			{
				return;
			}
			foreach (AiPatternData data in loaded.items)
			{
				List<AiPatternData> steps;
				// The first row of an id creates its list, and later rows append to it; for
				// example, rows with ids 1, 2, 1 give pattern 1 two steps.
				if (!Items.TryGetValue(data.id, out steps))
				{
					steps = new List<AiPatternData>();
					Items[data.id] = steps;
				}
				steps.Add(data);
			}
		}
	}
}
