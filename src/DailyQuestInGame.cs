using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DailyQuestInGame : MonoBehaviour
{
	public static DailyQuestInGame Instance;
	public void Show() { }
}
