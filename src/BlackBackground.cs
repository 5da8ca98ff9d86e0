using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BlackBackground : MonoBehaviour
{
	public bool Fade;
	public static BlackBackground Instance;
	public void SetDelay(float delay) { }
}
