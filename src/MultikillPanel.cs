using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MultikillPanel : MonoBehaviour
{
	public int highestKillCount;
	public static MultikillPanel Instance;
}
