using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ParticleBurst : MonoBehaviour
{
	public Color color;
	public float scale;
	public IEnumerator AutoBurst() { yield break; }
	public void Burst() { }
	public void Burst(Color color) { }
}
