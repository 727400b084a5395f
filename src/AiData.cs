using System.Xml.Serialization;
using Marlboro.AI;
using Marlboro.AI.Fuzzy;

// One AI of the AI table: its modules' settings (fuzzy choice, random action, evade-attack, fake
// attack, counter-evade, smart nanta, clinch, mega punch), its attack preference, its patterns
// ("3,7": pattern ids, played with patternChance percent every patternCycle seconds) and the ids of
// its evade, cancel, break-time and down-recovery sets. An agent works on its own copy (Clone).
public class AiData
{
	[XmlKey]
	[XmlAttribute("ID")] public int ID;

	[XmlAttribute("Patterns")] public string patterns;
	[XmlAttribute("PatternChance")] public float patternChance;
	[XmlAttribute("PatternCycle")] public float patternCycle;
	[XmlAttribute("CounterChance")] public float counterChance;
	[XmlAttribute("ComboChance")] public float comboChance;
	[XmlAttribute("ClinchTry")] public float clinchTry;
	[XmlAttribute("ClinchEvade")] public float clinchEvade;
	[XmlAttribute("ClinchBreakRate")] public int clinchBreakRate;
	[XmlAttribute("GroggyBreakRate")] public int groggyBreakRate;
	[XmlAttribute("EvadeId")] public int evadeId;
	[XmlAttribute("CancelId")] public int cancelId;
	[XmlAttribute("BreakTimeId")] public int breakTimeId;
	[XmlAttribute("DownRecoveryId")] public int downRecoveryId;

	[XmlElement("Fuzzy")] public AiFuzzyData fuzzyData;
	[XmlElement("RandomAction")] public AiRandomActionData randomAction;
	[XmlElement("EvadeAttack")] public AiEvadeAttackData evadeAttack;
	[XmlElement("FakeAttack")] public AiFakeAttackData fakeAttack;
	[XmlElement("CounterEvade")] public AiCounterEvadeData counterEvade;
	[XmlElement("SmartNanta")] public AiSmartNantaData smartNanta;
	[XmlElement("AttackDefault")] public AiAttackData attackDefault = new AiAttackData();
	[XmlElement("MegaPunch")] public AiMegaPunchData megapunch;

	// A copy whose settings the agent may change (the fake chance, the attack preference) without
	// changing the table's row.
	public object Clone()
	{
		AiData copy = (AiData)MemberwiseClone();
		copy.fuzzyData = fuzzyData != null ? (AiFuzzyData)Copy(fuzzyData) : null;
		copy.randomAction = randomAction != null ? (AiRandomActionData)Copy(randomAction) : null;
		copy.evadeAttack = evadeAttack != null ? (AiEvadeAttackData)Copy(evadeAttack) : null;
		copy.fakeAttack = fakeAttack != null ? (AiFakeAttackData)Copy(fakeAttack) : null;
		copy.counterEvade = counterEvade != null ? (AiCounterEvadeData)Copy(counterEvade) : null;
		copy.smartNanta = smartNanta != null ? (AiSmartNantaData)Copy(smartNanta) : null;
		copy.attackDefault = attackDefault != null ? (AiAttackData)Copy(attackDefault) : null;
		copy.megapunch = megapunch != null ? (AiMegaPunchData)Copy(megapunch) : null;
		return copy;
	}

	private static object Copy(object source)
	{
		return typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(source, null);
	}
}
