/*
 * The constant table's XML root; ConstantTable.OnLoad copies each row into the table by type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Constants
{
	// <ConstantTable><Constants><Data Type=".." Value=".."/>...</Constants></ConstantTable>
	[XmlRoot("ConstantTable")]
	public class ConstantContainer
	{
		/// <summary>
		/// Starts empty, so a file with no rows loads no constants.
		/// </summary>
		[XmlList]
		[XmlArray("Constants"), XmlArrayItem("Data", typeof(ConstantData))]
		public List<ConstantData> items = new List<ConstantData>();
	}
}
