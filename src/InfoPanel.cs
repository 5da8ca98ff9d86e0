using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InfoPanel : MonoBehaviour
{
	public static InfoPanel Instance;
	public void Show(bool show) { }
}
