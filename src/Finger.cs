using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Finger : MonoBehaviour
{
	public void Work(bool show) { }
}
