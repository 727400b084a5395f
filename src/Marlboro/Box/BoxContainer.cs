/*
 * The box table as read from XML; BoxTable loads it and finds its rows by BoxID.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Box
{
	// <BoxTable><Boxes><Data .../>...</Boxes></BoxTable>
	[XmlRoot("BoxTable")]
	public class BoxContainer
	{
		/// <summary>
		/// Each Data element under Boxes becomes one BoxData.
		/// </summary>
		[XmlList]
		[XmlArray("Boxes"), XmlArrayItem("Data", typeof(BoxData))]
		public List<BoxData> items = new List<BoxData>();
	}
}
