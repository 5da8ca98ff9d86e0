using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelDetailsPanel : MonoBehaviour
{
	public static LevelDetailsPanel Instance;
	public string GetChallengeName(int index) { return default; }
	public string GetName(int level) { return default; }
}
