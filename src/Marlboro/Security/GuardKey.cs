using System;

namespace Marlboro.Security
{
	// The random masks of the guarded values: each value keeps its bits XOR a mask of its own, twice, with two masks.
	public static class GuardKey
	{
		public static int Next()
		{
			int key = 0;
			while (key == 0)
			{
				key = Random.Shared.Next(int.MinValue, int.MaxValue);
			}
			return key;
		}

		public static long NextLong()
		{
			return ((long)Next() << 32) ^ (uint)Next();
		}
	}
}
