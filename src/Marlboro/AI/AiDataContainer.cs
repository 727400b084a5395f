/*
 * Defines the shape the AI table's XML is read into: under the AiTable root, each list takes the
 * repeated child elements of one section, and it starts empty, so a missing section leaves an
 * empty list rather than null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Marlboro.AI.CommandDelay;
using Marlboro.AI.Freeze;
using Marlboro.AI.Fuzzy;

namespace Marlboro.AI
{
	// The AI table: the AIs (<AIs><Data .../></AIs>) and the sets they refer to.
	[XmlRoot("AiTable")]
	public class AiDataContainer
	{
		[XmlList]
		[XmlArray("AIs"), XmlArrayItem("Data", typeof(AiData))]
		public List<AiData> items = new List<AiData>();

		[XmlArray("FuzzyRules"), XmlArrayItem("Rule", typeof(AiFuzzyRule))]
		public List<AiFuzzyRule> fuzzyRules = new List<AiFuzzyRule>();

		[XmlArray("Freezes"), XmlArrayItem("Freeze", typeof(AiFreezeData))]
		public List<AiFreezeData> freezes = new List<AiFreezeData>();

		[XmlArray("Handlers"), XmlArrayItem("Handler", typeof(AiHandlerData))]
		public List<AiHandlerData> handlers = new List<AiHandlerData>();

		/// <summary>
		/// IDs may repeat: each row is one attack's chance within the evade set of that ID, such as
		/// ID 1 with Jab_L at 0.3.
		/// </summary>
		[XmlArray("EvadeChances"), XmlArrayItem("EvadeChance", typeof(AiEvadeChanceData))]
		public List<AiEvadeChanceData> evadeChances = new List<AiEvadeChanceData>();

		/// <summary>
		/// GetChance01 reads a row's percentages as 0..1, so Hook="20" gives 0.2.
		/// </summary>
		[XmlArray("CancelChances"), XmlArrayItem("CancelChance", typeof(AiCancelChanceData))]
		public List<AiCancelChanceData> cancelChances = new List<AiCancelChanceData>();

		[XmlArray("BreakTimes"), XmlArrayItem("BreakTime", typeof(BreakTimeData))]
		public List<BreakTimeData> breakTimes = new List<BreakTimeData>();

		[XmlArray("DownRecoveries"), XmlArrayItem("DownRecovery", typeof(DownRecoveryData))]
		public List<DownRecoveryData> downRecoveries = new List<DownRecoveryData>();

		[XmlArray("DelayTimes"), XmlArrayItem("DelayTime", typeof(DelayTimeData))]
		public List<DelayTimeData> delayTimes = new List<DelayTimeData>();

		[XmlArray("DelayMaps"), XmlArrayItem("DelayMap", typeof(DelayTypeMap))]
		public List<DelayTypeMap> delayMaps = new List<DelayTypeMap>();

		/// <summary>
		/// A row with Trophy 0, Min 1 and Max 3 lets an opponent from 0 trophies up get an AI with
		/// an id from 1 to 3.
		/// </summary>
		[XmlArray("Grades"), XmlArrayItem("Grade", typeof(AiGradeData))]
		public List<AiGradeData> grades = new List<AiGradeData>();

		[XmlArray("Alternatives"), XmlArrayItem("Alternative", typeof(AiAlternativeModuleData))]
		public List<AiAlternativeModuleData> alternatives = new List<AiAlternativeModuleData>();
	}
}
