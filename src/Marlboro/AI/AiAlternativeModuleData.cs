using System.Xml.Serialization;
using Marlboro.MatchRound;

namespace Marlboro.AI
{
	// A module a match type doesn't run, and the one it runs instead:
	// <Alternative Module="SmartNanta" MatchType="TUTORIAL" Alternative="RandomAction"/>.
	public class AiAlternativeModuleData
	{
		[XmlAttribute("Module")] public AiModuleType module;
		[XmlAttribute("MatchType")] public MatchType matchType;
		[XmlAttribute("Alternative")] public AiModuleType alternative;
	}
}
