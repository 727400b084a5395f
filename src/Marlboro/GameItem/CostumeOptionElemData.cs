using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// One bonus of a costume option: <Data OptionID="1" Option="SPEED" Value="5"/>.
	public class CostumeOptionElemData
	{
		[XmlAttribute("OptionID")] public int optionID;
		[XmlAttribute("Option")] public CostumeItemOption option;
		[XmlAttribute("Value")] public int value;
	}
}
