using System;

namespace Marlboro.Security
{
	// One break-time idle animation of a boxer on his chair: played when the boxer's HP (0..1) is above hp.
	// Constants lists them from the highest hp down.
	[Serializable]
	public class BreakTimeIdleAnim
	{
		public float hp;
		public string animName;
	}
}
