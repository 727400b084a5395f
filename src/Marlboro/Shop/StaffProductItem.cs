using System.Xml.Serialization;

namespace Marlboro.Shop
{
	// A staff member one can hire: what they do, for how long after expiry their bonus lasts (minutes), the
	// staff it follows on (LinkedId), name and icon. <Data ID="1" Option="HYPER_BOOST" LinkedId="0" BonusTime="60" Name=".." Icon=".."/>
	public class StaffProductItem
	{
		[XmlKey]
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("Option")] public StaffOptionType StaffOptionType;
		[XmlAttribute("LinkedId")] public int LinkedId;
		[XmlAttribute("BonusTime")] public int BonusTime;
		[XmlAttribute("Name")] public string StaffName;
		[XmlAttribute("Icon")] public string AlarmIconImg;
	}
}
