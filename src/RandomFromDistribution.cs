using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class RandomFromDistribution
{
	public enum ConfidenceLevel_e {
		_60,
	}
	public static float RandomRangeNormalDistribution(float min, float max, RandomFromDistribution.ConfidenceLevel_e confidenceLevel) { return default; }
}
