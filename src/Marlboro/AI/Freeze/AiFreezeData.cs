using System.Xml.Serialization;
using Marlboro.MatchRound;

namespace Marlboro.AI.Freeze
{
	// A freeze: while the named event lasts for the target (the AI's own boxer or its opponent), the AI
	// runs module. Of several freezes the one with the lowest priority number rules; when it ends, the
	// next one takes over if it runs on restore, else it is dropped.
	public class AiFreezeData
	{
		[XmlAttribute("Name")] public string name;
		[XmlAttribute("Target")] public BuffTarget target;
		[XmlAttribute("Priority")] public int priority;
		[XmlAttribute("Module")] public AiModuleType module;
		[XmlAttribute("RunOnRestore")] public bool runOnRestore;
	}
}
