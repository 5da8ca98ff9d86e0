using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EndScreenPanel : MonoBehaviour
{
	public bool finishedAnimate;
	public bool Shown;
	public static EndScreenPanel Instance;
	public void Show(bool show) { }
	public void ShowWin(bool show, bool win, int reward, string score, int record) { }
}
