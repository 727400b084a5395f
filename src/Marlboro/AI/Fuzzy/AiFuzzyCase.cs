namespace Marlboro.AI.Fuzzy
{
	// The agent's present case: situation, damage and evade steps, its own and its opponent's rage.
	// Its text (Situation_Damage_Evade_Rage_RageOpponent) is what the fuzzy table matches.
	public class AiFuzzyCase
	{
		public AiFuzzySituation Situation = AiFuzzySituation.Neutral;
		public AiFuzzyValueStep3 Damage = AiFuzzyValueStep3.Low;
		public AiFuzzyValueStep3 Evade = AiFuzzyValueStep3.Low;
		public AiFuzzyValueBool Rage = AiFuzzyValueBool.False;
		public AiFuzzyValueBool RageOpponent = AiFuzzyValueBool.False;

		public const char Separator = '_';

		public override string ToString()
		{
			return string.Join(Separator.ToString(), new string[] { Situation.ToString(), Damage.ToString(), Evade.ToString(), Rage.ToString(), RageOpponent.ToString() });
		}
	}
}
