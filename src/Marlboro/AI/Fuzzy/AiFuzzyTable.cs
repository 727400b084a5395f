using System.Collections.Generic;

namespace Marlboro.AI.Fuzzy
{
	// The rules of one fuzzy id, in table order: a case runs the module of the first rule it matches.
	public class AiFuzzyTable
	{
		private readonly int id;
		private readonly List<AiFuzzyRule> rules = new List<AiFuzzyRule>();
		private readonly Dictionary<string, AiModuleType> cache = new Dictionary<string, AiModuleType>();

		public AiFuzzyTable(int id)
		{
			this.id = id;
		}

		public int ID
		{
			get { return id; }
		}

		public void Add(AiFuzzyRule rule)
		{
			rules.Add(rule);
			cache.Clear();
		}

		// The module for the case text (AiFuzzyCase.ToString); None when no rule matches.
		public AiModuleType GetModule(string caseString)
		{
			if (string.IsNullOrEmpty(caseString))
			{
				return AiModuleType.None;
			}
			AiModuleType module;
			if (cache.TryGetValue(caseString, out module))
			{
				return module;
			}
			module = AiModuleType.None;
			string[] parts = caseString.Split(AiFuzzyCase.Separator);
			foreach (AiFuzzyRule rule in rules)
			{
				if (rule.Match(parts))
				{
					module = rule.module;
					break;
				}
			}
			cache[caseString] = module;
			return module;
		}
	}
}
