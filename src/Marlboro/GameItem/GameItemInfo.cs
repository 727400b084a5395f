using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// How an item shows when a box opens: its order in the opening (DirectionSort) and its sound.
	// <Data ID="2001" DirectionSort="1" SFX="..."/>
	public class GameItemInfo
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("DirectionSort")] public int DrectionSort;
		[XmlAttribute("SFX")] public string SFX = string.Empty;
	}
}
