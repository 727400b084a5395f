using System.Xml.Serialization;

namespace Marlboro.UnexpectedPopupTerms
{
	// A place of the world map: <Detail Key="EV_01" Index="0" Planet="Earth" Continent="0" Detail="2"/>: the
	// planet, the continent's index on it and the place's index on the continent (Index: the n-th place of a key).
	public class PlanetDetailData
	{
		[XmlAttribute("Key")] public string Key;
		[XmlAttribute("Planet")] public string PlanetContent;
		[XmlAttribute("Continent")] public int ContinentIndex;
		[XmlAttribute("Detail")] public int DetailIndex;
		[XmlAttribute("Index")] public int Index;
	}
}
