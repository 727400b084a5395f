using System.Xml.Serialization;
using Marlboro.InGame;

namespace Marlboro.AI.CommandDelay
{
	// Which wait a command takes in a boxer state: <DelayMap State="Hit" Command="Attack" Type="Hit"/>.
	public class DelayTypeMap
	{
		[XmlAttribute("State")] public Marlboro.InGame.BoxerState state;
		[XmlAttribute("Command")] public BoxerCommandType command;
		[XmlAttribute("Type")] public DelayType type;
	}
}
