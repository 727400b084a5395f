using System.Xml.Serialization;
using Marlboro.Security;

namespace Marlboro.GameItem
{
	// One bonus of a costume option: <Data OptionID="1" Option="SPEED" Value="5"/> (Value: percent).
	public class CostumeOptionElem
	{
		[XmlAttribute("OptionID")] public int optionID;
		[XmlAttribute("Option")] public CostumeItemOption TypeID;
		[XmlAttribute("Value")] public int value;

		[XmlIgnore]
		public ev_int ValueParam
		{
			get { return value; }
		}
	}
}
