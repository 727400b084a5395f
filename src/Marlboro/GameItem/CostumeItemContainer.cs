/*
 * XML root for the costume data. It holds three lists: costume rows, face defaults and costume
 * options. CostumeItemTable keys the faces by faceItemID and groups the options by optionID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// <CostumeItemTable><CostumeItems>..</CostumeItems><FaceDependencies>..</FaceDependencies><CostumeOptions>..</CostumeOptions></CostumeItemTable>
	[XmlRoot("CostumeItemTable")]
	public class CostumeItemContainer
	{
		[XmlList]
		[XmlArray("CostumeItems"), XmlArrayItem("Data", typeof(CostumeItemData))]
		public List<CostumeItemData> items = new List<CostumeItemData>();

		/// <summary>
		/// No XmlList mark here, unlike items.
		/// </summary>
		[XmlArray("FaceDependencies"), XmlArrayItem("Data", typeof(FaceDependencyData))]
		public List<FaceDependencyData> faceDependencies = new List<FaceDependencyData>();

		[XmlArray("CostumeOptions"), XmlArrayItem("Data", typeof(CostumeOptionElem))]
		public List<CostumeOptionElem> options = new List<CostumeOptionElem>();
	}
}
