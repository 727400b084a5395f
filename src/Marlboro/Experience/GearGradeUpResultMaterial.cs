using System;

namespace Marlboro.Experience
{
	// A material a grade-up used, and how many the player has left.
	[Serializable]
	public class GearGradeUpResultMaterial
	{
		public int materialID;
		public int materialCount;
	}
}
