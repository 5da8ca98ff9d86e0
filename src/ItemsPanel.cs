using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemsPanel : MonoBehaviour
{
	public float[] cooldownValues;
	public ParticleBurst[] particles;
	public float[] refills;
	public static ItemsPanel Instance;
	public void Show(bool show) { }
}
