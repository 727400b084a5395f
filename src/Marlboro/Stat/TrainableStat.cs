using System;

namespace Marlboro.Stat
{
	// A stat a training raises.
	[Serializable]
	public class TrainableStat
	{
		public StatType Stats_ID;
		public int Level;
	}
}
