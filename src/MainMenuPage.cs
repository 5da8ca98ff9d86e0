using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainMenuPage : Page
{
	public static MainMenuPage Instance;
	public void RefreshMissionCounter() { }
}
