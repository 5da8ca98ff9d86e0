using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StatsPanel : MonoBehaviour
{
	public int[] percents;
	public static StatsPanel Instance;
	public void SetPercent(int index, int percent) { }
}
