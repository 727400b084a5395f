using System.Xml.Serialization;

namespace Marlboro.AI.Pattern
{
	// One step of a pattern: <Data ID="1" Command="Jab_L" Duration="0.5" Param=""/>; a pattern's steps
	// are its rows in table order. A duration of 0 lasts until the command is done.
	public class AiPatternData
	{
		[XmlAttribute("ID")] public int id;
		[XmlAttribute("Command")] public AiPatternCommandID aiPatternCommand;
		[XmlAttribute("Duration")] public float duration;
		[XmlAttribute("Param")] public string commandParam = string.Empty;
	}
}
