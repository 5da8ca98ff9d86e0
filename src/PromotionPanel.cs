using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PromotionPanel : MonoBehaviour
{
	public static PromotionPanel Instance;
	public string GetPromotionInfo() { return default; }
	public void SetPromotionInfo(string info) { }
	public bool ShowFirst() { return default; }
	public void ShowPromotion() { }
}
