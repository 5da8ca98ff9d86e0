using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Logic : MonoBehaviour
{
	public static Color c;
	public static float gameSpeed;
	public static bool gameStarted;
	public static bool paused;
	public static bool slowDown;
	public static Vector2 v2;
	public static Vector3 v3;
	public void C(float r, float g, float b, float a) { }
	public static void ForceSlowDown(bool slow) { }
	public static void GamePause() { }
	public static void GameRestart() { }
	public static void GameResume() { }
	public static bool GameSlowDown() { return default; }
	public static void GameStart() { }
	public virtual void OnGameRestart() { }
	public virtual void OnGameResume() { }
	public virtual void OnGameStart() { }
	public virtual void Reinit(GameObject obj) { }
	public virtual void Remove() { }
	public void Start() { }
	public static Vector2 V2(Vector3 vec) { return default; }
}
