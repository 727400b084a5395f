using Marlboro.UnexpectedPopupTerms;

namespace Marlboro.WorldMap
{
	// The tira shop's place of the world map: the place it is set to and that place's stage.
	public class TiraShopData
	{
		private PlanetDetailData detail;

		public void SetPlanetDetaildata(PlanetDetailData detailData)
		{
			detail = detailData;
		}

		// The stage of the set place; null before a place is set or for a place without a stage.
		public BaseMapStageData GetMapStageData()
		{
			if (detail == null)
			{
				return null;
			}
			return WorldMapTable.Instance.FindStage(detail.PlanetContent, detail.ContinentIndex, detail.DetailIndex);
		}
	}
}
