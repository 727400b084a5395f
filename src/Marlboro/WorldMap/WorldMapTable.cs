/*
 * Loads the stages into Items by StageID and keeps the places in a separate list; every load
 * replaces both.
 */
using System.Collections.Generic;
using Marlboro.UnexpectedPopupTerms;

namespace Marlboro.WorldMap
{
	// The world map's stages by id, and its places by key.
	public class WorldMapTable : Marlboro.Xml.BaseTable<int, BaseMapStageData, WorldMapContainer, WorldMapTable>
	{
		private readonly List<PlanetDetailData> details = new List<PlanetDetailData>();

		protected override void OnLoad(WorldMapContainer loaded)
		{
			// BaseTable.Load clears only Items, so the places are cleared here; a null container
			// leaves both empty.
			details.Clear();
			if (loaded == null)
			{
				return;
			}
			foreach (BaseMapStageData stage in loaded.items)
			{
				// A later stage with the same StageID replaces an earlier one.
				Items[stage.StageID] = stage;
			}
			details.AddRange(loaded.details);
		}

		public PlanetDetailData FindDetail(string key, int index)
		{
			return details.Find(detail => detail.Key == key && detail.Index == index);
		}

		public BaseMapStageData FindStage(string planet, int continentIndex, int detailIndex)
		{
			return FindOne(stage => stage.PlanetContent == planet && stage.ContinentIndex == continentIndex && stage.DetailIndex == detailIndex);
		}
	}
}
