using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScrollList : MonoBehaviour
{
	public bool scrolledList;
	public bool Shown;
	public static ScrollList Instance;
}
