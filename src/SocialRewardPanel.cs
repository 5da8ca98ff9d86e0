using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SocialRewardPanel : MonoBehaviour
{
	public static SocialRewardPanel Instance;
	public bool IsShowing() { return default; }
	public bool IsShown() { return default; }
	public void SetName(string name) { }
	public void Show(bool show) { }
}
