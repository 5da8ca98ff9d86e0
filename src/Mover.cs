using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Mover : MonoBehaviour
{
	public float timer;
	public float timerFactor;
}
