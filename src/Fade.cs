using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Fade : MonoBehaviour
{
	public float delay;
	public bool fade;
	public float time;
}
