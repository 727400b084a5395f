using System.Xml.Serialization;

namespace Marlboro.UnexpectedPopupTerms
{
	// A stage of the world map: <Stage Planet="Earth" Continent="0" Detail="2" ID="201"/>.
	public class BaseMapStageData
	{
		[XmlAttribute("Planet")] public string PlanetContent;
		[XmlAttribute("Continent")] public int ContinentIndex;
		[XmlAttribute("Detail")] public int DetailIndex;
		[XmlAttribute("ID")] public int StageID;
	}
}
