/*
 * Extends the keyed tutorial table with four lookups built from the container's side lists at load
 * time, each read by id and giving null, or a blank item for indicator buttons, when missing.
 */
using System.Collections.Generic;

namespace Marlboro.Tutorial
{
	// The in-game tutorials by id, and the out-game ones: their compulsory steps, the triggers, the
	// guide indicator sets and buttons.
	public class TutorialTable : Marlboro.Xml.BaseTable<TutorialID, TutorialData, TutorialContainer, TutorialTable>
	{
		private readonly Dictionary<int, List<CompulsoryTutorialData>> compulsories = new Dictionary<int, List<CompulsoryTutorialData>>();
		private readonly Dictionary<int, TutorialDataTrigger> triggers = new Dictionary<int, TutorialDataTrigger>();
		private readonly Dictionary<int, IndicatorSetData> indicatorSets = new Dictionary<int, IndicatorSetData>();
		private readonly Dictionary<int, IndicatorItemData> indicatorItems = new Dictionary<int, IndicatorItemData>();

		protected override void OnLoad(TutorialContainer loaded)
		{
			// All four are cleared before loading so a reload keeps no rows from the previous
			// document; a null document leaves them empty.
			compulsories.Clear();
			triggers.Clear();
			indicatorSets.Clear();
			indicatorItems.Clear();
			base.OnLoad(loaded);
			if (loaded == null)
			{
				return;
			}
			foreach (CompulsoryTutorialData data in loaded.compulsories)
			{
				List<CompulsoryTutorialData> steps;
				// Groups steps by tutorial: rows with TutorialID 1001, 1001, 1002 give 1001 a list
				// of two and 1002 a list of one, in document order.
				if (!compulsories.TryGetValue(data.TutorialID, out steps))
				{
					steps = new List<CompulsoryTutorialData>();
					compulsories.Add(data.TutorialID, steps);
				}
				steps.Add(data);
			}
			foreach (TutorialDataTrigger trigger in loaded.triggers)
			{
				// Indexer assignment rather than Add, so a repeated ID replaces the earlier row
				// instead of throwing.
				triggers[trigger.ID] = trigger;
			}
			foreach (IndicatorSetData set in loaded.indicatorSets)
			{
				indicatorSets[set.ID] = set;
			}
			foreach (IndicatorItemData item in loaded.indicatorItems)
			{
				indicatorItems[item.ID] = item;
			}
		}

		public TutorialData GetTutorial(TutorialID id)
		{
			return Get(id);
		}

		// The compulsory steps of the out-game tutorial; null when it has none.
		public List<CompulsoryTutorialData> CompulsoryGetTutorial(int tutorialId)
		{
			List<CompulsoryTutorialData> steps;
			compulsories.TryGetValue(tutorialId, out steps);
			return steps;
		}

		public TutorialDataTrigger GetTutorialTrigger(int triggerId)
		{
			TutorialDataTrigger trigger;
			triggers.TryGetValue(triggerId, out trigger);
			return trigger;
		}

		public IndicatorSetData GetIndicatorSetData(int setId)
		{
			IndicatorSetData set;
			indicatorSets.TryGetValue(setId, out set);
			return set;
		}

		// The indicator button's data; one with no off scenes when the table lacks it.
		public IndicatorItemData GetIndicatorItemData(int itemId)
		{
			IndicatorItemData item;
			if (!indicatorItems.TryGetValue(itemId, out item))
			{
				// A fresh object on each call, not stored, carrying the requested id so callers
				// can still read it.
				item = new IndicatorItemData();
				item.ID = itemId;
			}
			return item;
		}
	}
}
