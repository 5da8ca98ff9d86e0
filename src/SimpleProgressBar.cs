using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SimpleProgressBar : MonoBehaviour
{
	public void SetValue(float value, bool immediate) { }
}
