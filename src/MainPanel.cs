using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainPanel : MonoBehaviour
{
	public float blockSubBars;
	public GameObject[] buttons;
	public CurrencyCounter[] currencies;
	public GameObject[] energyBalls;
	public float EnergyRefill;
	public Panel[] panels;
	public static MainPanel Instance;
	public void SetGameProgess(int level) { }
	public void SetLevelProgress(float progress) { }
	public void ShowBack(bool show) { }
	public void showButtons(bool show) { }
	public void ShowClaimEnergyButton(bool show) { }
}
