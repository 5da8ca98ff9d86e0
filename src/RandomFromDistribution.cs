using UnityEngine;

/// <summary>
/// Random numbers from a normal curve cut to a range.
/// </summary>
public static class RandomFromDistribution
{
	/// <summary>The share of the normal curve that the range spans.</summary>
	public enum ConfidenceLevel_e {
		_60,
	}

	/// <summary>A value in [min, max), most likely near the middle; min when the range is empty.
	/// For _60 the range spans ±0.8416 standard deviations around its middle.</summary>
	public static float RandomRangeNormalDistribution(float min, float max, RandomFromDistribution.ConfidenceLevel_e confidenceLevel)
	{
		if (max <= min)
		{
			return min;
		}
		float mean = (min + max) / 2f;
		float sigma = (max - min) / 2f / 0.8416f;
		float x;
		do
		{
			float u1 = Random.Range(0.000001f, 1f);
			float u2 = Random.Range(0f, 1f);
			x = mean + sigma * Mathf.Sqrt(-2f * Mathf.Log(u1)) * Mathf.Cos(2f * Mathf.PI * u2);
		}
		while (x < min || x >= max);
		return x;
	}
}
