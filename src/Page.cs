using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Page : MonoBehaviour
{
	public void Process(Transform command) { }
	public void ProcessUp(Transform command) { }
	public void Show(bool show) { }
}
