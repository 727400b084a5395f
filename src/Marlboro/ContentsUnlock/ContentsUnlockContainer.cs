/*
 * The XML root of the unlockable contents, holding their rows for ContentsUnlockTable.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.ContentsUnlock
{
	// <ContentsUnlockTable><Contents><Data .../>...</Contents></ContentsUnlockTable>
	[XmlRoot("ContentsUnlockTable")]
	public class ContentsUnlockContainer
	{
		/// <summary>
		/// One row per Data element under Contents, keyed by its ID.
		/// </summary>
		[XmlList]
		[XmlArray("Contents"), XmlArrayItem("Data", typeof(ContentsUnlockData))]
		public List<ContentsUnlockData> items = new List<ContentsUnlockData>();
	}
}
