using System;
using System.Collections.Generic;
using System.Globalization;
using Marlboro.AI.CommandDelay;
using Marlboro.AI.Freeze;
using Marlboro.AI.Fuzzy;
using Marlboro.InGame;
using Marlboro.MatchRound;

namespace Marlboro.AI
{
	// The AIs by id, and the sets they name: fuzzy tables, freezes, evade and cancel chances, break-time
	// weights, down recoveries, command delays, the AI grades of online opponents, the modules a match
	// type replaces, and the named tuning values (handlers).
	public class AiTable : Marlboro.Xml.BaseTable<int, AiData, AiDataContainer, AiTable>
	{
		private readonly Dictionary<int, AiFuzzyTable> fuzzyTables = new Dictionary<int, AiFuzzyTable>();
		private readonly Dictionary<string, string> handlers = new Dictionary<string, string>();
		private readonly Dictionary<int, Dictionary<string, float>> evadeChances = new Dictionary<int, Dictionary<string, float>>();
		private readonly Dictionary<int, AiCancelChanceData> cancelChances = new Dictionary<int, AiCancelChanceData>();
		private readonly Dictionary<int, BreakTimeData> breakTimes = new Dictionary<int, BreakTimeData>();
		private readonly Dictionary<int, DownRecoveryData> downRecoveries = new Dictionary<int, DownRecoveryData>();
		private readonly List<AiFreezeData> freezes = new List<AiFreezeData>();
		private readonly List<DelayTimeData> delayTimes = new List<DelayTimeData>();
		private readonly List<DelayTypeMap> delayMaps = new List<DelayTypeMap>();
		private readonly List<AiGradeData> grades = new List<AiGradeData>();
		private readonly List<AiAlternativeModuleData> alternatives = new List<AiAlternativeModuleData>();

		protected override void OnLoad(AiDataContainer loaded)
		{
			fuzzyTables.Clear();
			handlers.Clear();
			evadeChances.Clear();
			cancelChances.Clear();
			breakTimes.Clear();
			downRecoveries.Clear();
			freezes.Clear();
			delayTimes.Clear();
			delayMaps.Clear();
			grades.Clear();
			alternatives.Clear();

			base.OnLoad(loaded);
			if (loaded == null)
			{
				return;
			}

			foreach (AiFuzzyRule rule in loaded.fuzzyRules)
			{
				AiFuzzyTable table;
				if (!fuzzyTables.TryGetValue(rule.fuzzyId, out table))
				{
					table = new AiFuzzyTable(rule.fuzzyId);
					fuzzyTables.Add(rule.fuzzyId, table);
				}
				table.Add(rule);
			}
			foreach (AiHandlerData handler in loaded.handlers)
			{
				if (!string.IsNullOrEmpty(handler.key))
				{
					handlers[handler.key] = handler.value;
				}
			}
			foreach (AiEvadeChanceData chance in loaded.evadeChances)
			{
				Dictionary<string, float> set;
				if (!evadeChances.TryGetValue(chance.id, out set))
				{
					set = new Dictionary<string, float>();
					evadeChances.Add(chance.id, set);
				}
				set[chance.attack] = chance.chance;
			}
			foreach (AiCancelChanceData chance in loaded.cancelChances)
			{
				cancelChances[chance.id] = chance;
			}
			foreach (BreakTimeData breakTime in loaded.breakTimes)
			{
				breakTimes[breakTime.id] = breakTime;
			}
			foreach (DownRecoveryData recovery in loaded.downRecoveries)
			{
				downRecoveries[recovery.id] = recovery;
			}
			freezes.AddRange(loaded.freezes);
			delayTimes.AddRange(loaded.delayTimes);
			delayMaps.AddRange(loaded.delayMaps);
			grades.AddRange(loaded.grades);
			grades.Sort((a, b) => a.trophy.CompareTo(b.trophy));
			alternatives.AddRange(loaded.alternatives);
		}

		public AiData GetAI(int id)
		{
			return Get(id);
		}

		public AiFuzzyTable GetFuzzyTable(int fuzzyId)
		{
			AiFuzzyTable table;
			fuzzyTables.TryGetValue(fuzzyId, out table);
			return table;
		}

		// The freeze of the event for the target; the same object each time (the agent keeps it in its list).
		public AiFreezeData GetFreezeData(string name, BuffTarget target)
		{
			foreach (AiFreezeData freeze in freezes)
			{
				if (freeze.target == target && string.Equals(freeze.name, name, StringComparison.OrdinalIgnoreCase))
				{
					return freeze;
				}
			}
			return null;
		}

		// The module the match type runs for type: its alternative if the table names one, else type.
		public AiModuleType GetAlternativeModule(AiModuleType type, MatchType matchType)
		{
			foreach (AiAlternativeModuleData alternative in alternatives)
			{
				if (alternative.module == type && alternative.matchType == matchType)
				{
					return alternative.alternative;
				}
			}
			return type;
		}

		// The default evade chances of the set, by attack id or attack type name; null for an unknown set.
		public Dictionary<string, float> GetEvadeChances(int evadeId)
		{
			Dictionary<string, float> set;
			evadeChances.TryGetValue(evadeId, out set);
			return set;
		}

		public AiCancelChanceData GetCancelChance(int cancelId)
		{
			AiCancelChanceData chance;
			cancelChances.TryGetValue(cancelId, out chance);
			return chance;
		}

		// The grade of the highest trophy step not above trophy (the lowest step for a trophy below all steps).
		public AiGradeData GetGradeData(int trophy)
		{
			AiGradeData found = null;
			foreach (AiGradeData grade in grades)
			{
				if (grade.trophy > trophy)
				{
					break;
				}
				found = grade;
			}
			if (found == null && grades.Count > 0)
			{
				found = grades[0];
			}
			return found;
		}

		public bool HasHandlerValue(string key)
		{
			return key != null && handlers.ContainsKey(key);
		}

		// The handler's value as T; T's default when the table has no such handler.
		public T GetHandlerValue<T>(string key)
		{
			string text;
			if (key == null || !handlers.TryGetValue(key, out text) || text == null)
			{
				return default(T);
			}
			Type type = typeof(T);
			if (type == typeof(bool))
			{
				string trimmed = text.Trim();
				bool value = trimmed == "1" || trimmed.Equals("true", StringComparison.OrdinalIgnoreCase);
				return (T)(object)value;
			}
			if (type.IsEnum)
			{
				return (T)Enum.Parse(type, text.Trim(), true);
			}
			return (T)Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
		}

		public static BreakTimeData GetBreakTimeData(int breakTimeId)
		{
			BreakTimeData data;
			Instance.breakTimes.TryGetValue(breakTimeId, out data);
			return data;
		}

		public static DownRecoveryData GetDownRecoveryData(int downRecoveryId)
		{
			DownRecoveryData data;
			Instance.downRecoveries.TryGetValue(downRecoveryId, out data);
			return data;
		}

		// The wait ranges of the delay set, indexed by DelayType: the match type's own rows, else the rows
		// of MatchType NONE; null when neither has a set for the delay id.
		public static DelayTimeData[] GetDelayTimeData(MatchType matchType, int delayId)
		{
			DelayTimeData[] set = FindDelayTimes(matchType, delayId);
			if (set == null && matchType != MatchType.NONE)
			{
				set = FindDelayTimes(MatchType.NONE, delayId);
			}
			return set;
		}

		// The set of the highest delay id not above delayId (an online opponent's delay id is its trophy count).
		private static DelayTimeData[] FindDelayTimes(MatchType matchType, int delayId)
		{
			int setId = int.MinValue;
			foreach (DelayTimeData data in Instance.delayTimes)
			{
				if (data.matchType == matchType && data.delayId <= delayId && data.delayId > setId)
				{
					setId = data.delayId;
				}
			}
			DelayTimeData[] set = null;
			foreach (DelayTimeData data in Instance.delayTimes)
			{
				if (data.matchType != matchType || data.delayId != setId || data.type == DelayType.None)
				{
					continue;
				}
				int index = (int)data.type;
				if (set == null)
				{
					set = new DelayTimeData[Enum.GetValues(typeof(DelayType)).Length];
				}
				if (index < set.Length)
				{
					set[index] = data;
				}
			}
			return set;
		}

		// The wait a command takes in the state; None when the table maps none.
		public static DelayType GetDelayType(Marlboro.InGame.BoxerState state, BoxerCommandType command)
		{
			foreach (DelayTypeMap map in Instance.delayMaps)
			{
				if (map.state == state && map.command == command)
				{
					return map.type;
				}
			}
			return DelayType.None;
		}
	}
}
