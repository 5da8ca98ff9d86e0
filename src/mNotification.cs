using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class mNotification : MonoBehaviour
{
	public static mNotification Instance;
	public bool IsShowing() { return default; }
	public void Show(string text) { }
	public void ShowError(string text, Color color) { }
	public void ShowError(string text) { }
}
