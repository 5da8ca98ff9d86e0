using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Blinker : MonoBehaviour
{
	public float timer;
}
