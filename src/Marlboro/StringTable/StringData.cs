using System.Xml.Serialization;

namespace Marlboro.StringTable
{
	// One string of a language: <Data ID="Common_Confirmation" Text="..."/>.
	public class StringData
	{
		[XmlKey]
		[XmlAttribute("ID")] public string id;

		[XmlAttribute("Text")] public string text;
	}
}
