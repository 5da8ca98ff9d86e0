using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GamePreloader : MonoBehaviour
{
	public string Data;
	public bool synced;
	public static bool TapjoyLoaded;
	public static GamePreloader Instance;
	public bool IsAuthed() { return default; }
	public void SaveState(string data) { }
	public void SignIn(bool interactive) { }
	public void SignOut() { }
}
