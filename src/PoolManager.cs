using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PoolManager : MonoBehaviour
{
	public static PoolManager Instance;
	public void Clear() { }
	public GameObject Get(GameObject prefab) { return default; }
	public void GiveBack(GameObject obj) { }
}
