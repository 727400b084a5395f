using System.Xml.Serialization;

namespace Marlboro.GameItem
{
	// A consumable row: <Data ID="3001" Category="Consume" NameID=".." Icon=".." ConsumeType="Stamina" Value="10"/>.
	public class ConsumeItemData : GameItemData
	{
		[XmlAttribute("ConsumeType")] public ConsumeType consumeType;
		[XmlAttribute("Value")] public int value;
	}
}
