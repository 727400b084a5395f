using System;

// Rounding for the game's numbers. The values come from float arithmetic, so a result meant to be whole (3) may
// come out a hair below or above it (2.9999998); Integer and RoundUpFix drop that error before cutting.
public static class MathExt
{
	private const double Epsilon = 1e-6;

	// To the nearest whole number (halves away from zero).
	public static double Round(double value)
	{
		return Math.Round(value, MidpointRounding.AwayFromZero);
	}

	// A decimal to the nearest whole number (halves away from zero).
	public static decimal Round(this decimal value)
	{
		return Math.Round(value, 0, MidpointRounding.AwayFromZero);
	}

	// To a number of decimals (halves away from zero).
	public static double RoundTo(this double value, int digits)
	{
		return Math.Round(value, Math.Max(0, Math.Min(15, digits)), MidpointRounding.AwayFromZero);
	}

	// The whole part (towards zero).
	public static int Integer(double value)
	{
		return (int)Math.Truncate(value + (value >= 0 ? Epsilon : -Epsilon));
	}

	// Up to the next whole number.
	public static int RoundUpFix(double value)
	{
		return (int)Math.Ceiling(value - Epsilon);
	}
}
