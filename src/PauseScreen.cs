using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PauseScreen : MonoBehaviour
{
	public static PauseScreen Instance;
	public void Show(bool show) { }
}
