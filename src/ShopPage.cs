using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopPage : Page
{
	public static ShopPage Instance;
	public string GetItemsString() { return default; }
	public bool IsShown() { return default; }
	public void SetItemsString(string items) { }
	public void SetPage(int subPage, int item) { }
}
