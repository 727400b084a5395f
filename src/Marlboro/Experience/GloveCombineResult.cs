using System;
using Marlboro.GameItem;

namespace Marlboro.Experience
{
	// The server's answer to a glove combine: whether the grade went up, and the glove made.
	[Serializable]
	public class GloveCombineResult
	{
		public bool isSuccess;
		public GearItem resultGlove;
	}
}
