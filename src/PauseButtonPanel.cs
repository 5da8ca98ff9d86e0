using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PauseButtonPanel : MonoBehaviour
{
	public static PauseButtonPanel Instance;
	public bool IsShown() { return default; }
	public void Show(bool show) { }
}
