using System.Xml.Serialization;

namespace Marlboro.StringTable
{
	// The string table of a language: <StringTable Language="English"><Data ID=".." Text=".."/>...</StringTable>.
	[XmlRoot("StringTable")]
	public class StringContainer : StringBaseContainer
	{
		[XmlAttribute("Language")] public LangId language;

		public override LangId Language
		{
			get { return language; }
		}
	}
}
