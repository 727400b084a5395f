/*
 * Joins the server's separate lists into one league by changing the passed objects in place:
 * difficulties of the same event are filed by number, matching NPCs are attached to their
 * difficulty, then each difficulty's NPCs are sorted by Order.
 */
using System.Collections.Generic;

namespace Marlboro.EventLeague
{
	// An event league put together from the server's parts: the league, its difficulties by number, each
	// with its opponents in their order.
	public class EventLeague
	{
		private readonly EventLeagueInfo info;

		public EventLeague(EventLeagueInfo info, List<EventLeagueDifficultyInfo> difficulties, List<EventLeagueNpc> npcs)
		{
			this.info = info;
			if (info == null)
			{
				return;
			}
			// Clearing first keeps a rebuild from stacking entries left by an earlier one.
			info.DifficultyInfo.Clear();
			if (difficulties != null)
			{
				foreach (EventLeagueDifficultyInfo difficulty in difficulties)
				{
					if (difficulty == null || difficulty.EventID != info.EventID)
					{
						continue;
					}
					difficulty.EventLeagueNpc.Clear();
					// A later difficulty with the same number replaces the earlier one.
					info.DifficultyInfo[difficulty.EventDifficulty] = difficulty;
				}
			}
			if (npcs != null)
			{
				foreach (EventLeagueNpc npc in npcs)
				{
					EventLeagueDifficultyInfo difficulty;
					// An NPC whose difficulty wasn't filed is dropped.
					if (npc != null && npc.EventID == info.EventID && info.DifficultyInfo.TryGetValue(npc.EventDifficulty, out difficulty))
					{
						difficulty.EventLeagueNpc.Add(npc);
					}
				}
			}
			foreach (EventLeagueDifficultyInfo difficulty in info.DifficultyInfo.Values)
			{
				difficulty.EventLeagueNpc.Sort((a, b) => a.Order.CompareTo(b.Order));
			}
		}

		public EventLeagueInfo EventLeagueData
		{
			get { return info; }
		}
	}
}
