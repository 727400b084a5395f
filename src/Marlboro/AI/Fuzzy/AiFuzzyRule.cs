using System.Xml.Serialization;

namespace Marlboro.AI.Fuzzy
{
	// One rule of a fuzzy table: the module to run in the cases its five parts match ("*" matches
	// anything): <Rule FuzzyId="1" Situation="Defensive" Damage="*" Evade="*" Rage="*" RageOpponent="*" Module="SmartNanta"/>.
	public class AiFuzzyRule
	{
		public const string Any = "*";

		[XmlAttribute("FuzzyId")] public int fuzzyId;
		[XmlAttribute("Situation")] public string situation = Any;
		[XmlAttribute("Damage")] public string damage = Any;
		[XmlAttribute("Evade")] public string evade = Any;
		[XmlAttribute("Rage")] public string rage = Any;
		[XmlAttribute("RageOpponent")] public string rageOpponent = Any;
		[XmlAttribute("Module")] public AiModuleType module;

		public bool Match(string[] caseParts)
		{
			string[] parts = new string[] { situation, damage, evade, rage, rageOpponent };
			if (caseParts == null || caseParts.Length != parts.Length)
			{
				return false;
			}
			for (int i = 0; i < parts.Length; i++)
			{
				if (string.IsNullOrEmpty(parts[i]) || parts[i] == Any)
				{
					continue;
				}
				if (!string.Equals(parts[i], caseParts[i], System.StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
			return true;
		}
	}
}
