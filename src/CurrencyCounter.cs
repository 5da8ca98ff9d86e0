using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CurrencyCounter : MonoBehaviour
{
	public int finalValue;
	public void SetValue(int value) { }
}
