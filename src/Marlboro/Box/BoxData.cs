using System.Collections.Generic;
using System.Xml.Serialization;

namespace Marlboro.Box
{
	// A box: <Data ID="1" Name=".." Tier=".." Image=".." BGM=".." OpenSequence=".." InventoryCheck="1" InfoB=".." OpenTime="3600"> (OpenTime: seconds a time box takes to open)<RateGroup KindID AmountID Image/>...</Data>.
	public class BoxData
	{
		[XmlKey]
		[XmlAttribute("ID")] public int BoxID;
		[XmlAttribute("Name")] public string BoxName;
		[XmlAttribute("Tier")] public string BoxTier;
		[XmlAttribute("Image")] public string BoxImage;
		[XmlAttribute("BGM")] public string BGM;
		[XmlAttribute("OpenSequence")] public string OpenSequenceName;
		[XmlAttribute("InventoryCheck")] public int InventoyCheckValue;
		[XmlAttribute("InfoB")] public string Info_B_Value;
		[XmlAttribute("OpenTime")] public int OpenTime;

		[XmlElement("RateGroup", typeof(BoxRateGroupData))]
		public List<BoxRateGroupData> rateGroups = new List<BoxRateGroupData>();

		// The index-th line of the contents page; null past the last.
		public BoxRateGroupData GetRateGroup(int index)
		{
			return index >= 0 && index < rateGroups.Count ? rateGroups[index] : null;
		}
	}
}
