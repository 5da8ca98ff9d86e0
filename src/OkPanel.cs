using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OkPanel : MonoBehaviour
{
	public static OkPanel Instance;
	public void Show(bool show) { }
}
