using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HUDFPS : MonoBehaviour
{
	public static HUDFPS Instance;
	public float GetAvgFps() { return default; }
}
