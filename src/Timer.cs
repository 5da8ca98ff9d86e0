using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Timer : MonoBehaviour
{
	public static float deltaTime;
	public float lTime;
	public static Timer Instance;
	public IEnumerator WaitForSeconds(float time) { yield break; }
}
