using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RateUsPanel : MonoBehaviour
{
	public static RateUsPanel Instance;
	public bool IsShowing() { return default; }
	public void Show(bool show) { }
}
