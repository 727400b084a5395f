using System;
using System.Collections.Generic;
using Marlboro.GameItem;

namespace Marlboro.Experience
{
	// The server's answer to a grade-up: the new gear and the materials left.
	[Serializable]
	public class GearGradeUpResult
	{
		public GearItem resultGear;
		public List<GearGradeUpResultMaterial> materialList = new List<GearGradeUpResultMaterial>();
	}
}
