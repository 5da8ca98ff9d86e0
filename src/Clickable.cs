using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Clickable : MonoBehaviour
{
	public Panel ControllingPanel;
	public static bool holded;
	public float time;
	public void Hold() { }
}
