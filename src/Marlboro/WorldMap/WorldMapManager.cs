using Marlboro.UnexpectedPopupTerms;

namespace Marlboro.WorldMap
{
	// The world map's places and stages (from the world map table) and the tira shop's place.
	public class WorldMapManager : MonoSingleton<WorldMapManager>
	{
		private TiraShopData tira = new TiraShopData();

		public TiraShopData tiraShopData
		{
			get { return tira; }
		}

		// The index-th place of the key; null when the map has none.
		public PlanetDetailData GetPlanetContinentDetailData(string key, int index)
		{
			if (string.IsNullOrEmpty(key))
			{
				return null;
			}
			return WorldMapTable.Instance.FindDetail(key, index);
		}

		public BaseMapStageData GetMapStageWith(string planet, int continentIndex, int detailIndex)
		{
			return WorldMapTable.Instance.FindStage(planet, continentIndex, detailIndex);
		}

		// A reset forgets the tira shop's place.
		public override void OnReset()
		{
			tira = new TiraShopData();
		}
	}
}
