using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Upgrade
{
	public int CurrentLevel;
	public float GetCurrentValue() { return default; }
	public float GetValue(int level) { return default; }
	public bool IsBuyable(bool x) { return default; }
}
