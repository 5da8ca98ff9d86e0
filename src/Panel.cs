using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Panel : MonoBehaviour
{
	public bool IsShowing() { return default; }
	public bool IsShown() { return default; }
}
