using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SettingsPanel : MonoBehaviour
{
	public static SettingsPanel Instance;
	public void Show(bool show) { }
	public void ToggleMusic() { }
	public void ToggleSound() { }
}
