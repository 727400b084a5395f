namespace Marlboro.AI.Fuzzy
{
	// The fuzzy values an agent keeps (the index of each in its value array).
	public enum AiFuzzyType
	{
		Invalid = -1,
		Damage = 0,
		Evade = 1,
	}
}
