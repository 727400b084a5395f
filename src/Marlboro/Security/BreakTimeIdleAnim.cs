using System;

namespace Marlboro.Security
{
	// An idle animation a boxer plays on his chair at break time while his normalized HP is above hp
	// (Constants._BreakTimeIdleAnims, from the highest hp to the lowest; BreakTimeSystem takes the first one exceeded).
	[Serializable]
	public class BreakTimeIdleAnim
	{
		public float hp;
		public string animName;
	}
}
