using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class YesNoPanel : MonoBehaviour
{
	public string Command;
	public static YesNoPanel Instance;
	public void Show(bool show) { }
}
