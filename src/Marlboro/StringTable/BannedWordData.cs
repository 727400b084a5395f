using System.Xml.Serialization;

namespace Marlboro.StringTable
{
	// A word chat and profile texts may not show: <Data Word="..."/>.
	public class BannedWordData
	{
		[XmlKey]
		[XmlAttribute("Word")] public string word;
	}
}
