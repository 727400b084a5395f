/*
 * The XML shape of the banned word table. BannedWordTable.OnLoad keys each non-empty word by
 * itself.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.StringTable
{
	// <BannedWordTable><BannedWords><Data Word=".."/>...</BannedWords></BannedWordTable>
	[XmlRoot("BannedWordTable")]
	public class BannedWordContainer
	{
		[XmlList]
		[XmlArray("BannedWords"), XmlArrayItem("Data", typeof(BannedWordData))]
		public List<BannedWordData> items = new List<BannedWordData>();
	}
}
