/*
 * XML root for the game's named settings: each Data element under GameCustoms becomes one
 * GameCustomData in items, which GameCustomTable loads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameCustomData
{
	// <GameCustomTable><GameCustoms><Data ID=".." Name=".." Value=".."/>...</GameCustoms></GameCustomTable>
	[XmlRoot("GameCustomTable")]
	public class GameCustomContainer
	{
		[XmlList]
		[XmlArray("GameCustoms"), XmlArrayItem("Data", typeof(GameCustomData))]
		public List<GameCustomData> items = new List<GameCustomData>();
	}
}
