using UnityEngine;

// Chance rolls on the engine's random numbers.
public static class RandomExtensions
{
	// GetRandomWeightedIndex's answer when there is nothing to pick.
	public const int InvalidIndex = -1;

	// True with the chance given from 0 to 1 (0.3 is true three times in ten).
	public static bool Random01(this float chance)
	{
		if (chance <= 0f)
		{
			return false;
		}
		if (chance >= 1f)
		{
			return true;
		}
		return Random.value < chance;
	}

	// True with the chance given in percent (30 is true three times in ten).
	public static bool RandomPercent(this float percent)
	{
		return Random01(percent * 0.01f);
	}

	// An index picked with the odds of its weight; InvalidIndex when no weight is above 0.
	public static int GetRandomWeightedIndex(this float[] weights)
	{
		if (weights == null)
		{
			return InvalidIndex;
		}
		float total = 0f;
		foreach (float weight in weights)
		{
			if (weight > 0f)
			{
				total += weight;
			}
		}
		if (total <= 0f)
		{
			return InvalidIndex;
		}
		float pick = Random.Range(0f, total);
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] <= 0f)
			{
				continue;
			}
			if (pick < weights[i])
			{
				return i;
			}
			pick -= weights[i];
		}
		for (int i = weights.Length - 1; i >= 0; i--)
		{
			if (weights[i] > 0f)
			{
				return i;
			}
		}
		return InvalidIndex;
	}
}
