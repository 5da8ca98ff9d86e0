using UnityEngine;
using System.Collections;

/// <summary>
/// Unscaled time, which keeps running while the game is paused, and the countdown of the
/// time-stop slow-down.
/// </summary>
public class Timer : MonoBehaviour
{
	public static float deltaTime;
	public static Timer Instance;
	/// <summary>0..1 and back, once per second each way.</summary>
	public float lTime;
	float realTime;

	void Awake()
	{
		Instance = this;
		// A scene load is a launch: no round runs.
		Logic.gameStarted = false;
		Logic.paused = true;
		Logic.slowDown = false;
		Logic.gameSpeed = 1;
	}

	void Update()
	{
		deltaTime = Time.unscaledDeltaTime;
		realTime += deltaTime;
		lTime = Mathf.PingPong(realTime, 1f);
		// A tutorial's slow motion ends with the tutorial, also when the round ends first.
		if (Time.timeScale == 0.1f && !mGUI.Instance.showTutorial)
		{
			Logic.ForceSlowDown(false);
		}
		if (Logic.slowDown)
		{
			Logic.slowDownTimer -= Time.deltaTime;
			if (Logic.slowDownTimer <= 0)
			{
				Logic.slowDown = false;
				Logic.gameSpeed = 1;
			}
		}
	}

	/// <summary>Yields null each frame until time seconds of unscaled time have passed. Works under
	/// StartCoroutine and when stepped by hand with MoveNext once per frame.</summary>
	public IEnumerator WaitForSeconds(float time)
	{
		float passed = 0;
		while (passed < time)
		{
			yield return null;
			passed += deltaTime;
		}
	}
}
