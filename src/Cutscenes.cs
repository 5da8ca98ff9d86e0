using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Cutscenes : MonoBehaviour
{
	public bool working;
	public static Cutscenes Instance;
	public bool PlayCutscene(int level) { return default; }
	public void SetLightOverride(Color color) { }
}
