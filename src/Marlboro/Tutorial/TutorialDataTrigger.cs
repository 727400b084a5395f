using System.Xml.Serialization;

namespace Marlboro.Tutorial
{
	// A condition of the out-game tutorials and indicators: <Trigger ID="3" Kind="OpenSceneName" Value="Lobby"/>.
	public class TutorialDataTrigger
	{
		[XmlAttribute("ID")] public int ID;
		[XmlAttribute("Kind")] public TriggerKindType TriggerKind;
		[XmlAttribute("Value")] public string TriggerValue;
	}
}
