using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every script that takes part in a round. It keeps the static game state and tells every
/// live Logic when a round starts, pauses, resumes or ends (the OnGame* hooks).
/// </summary>
public class Logic : MonoBehaviour
{
	public static float gameSpeed = 1;
	public static bool gameStarted;
	/// <summary>True whenever no round is running, not only after GamePause.</summary>
	public static bool paused = true;
	public static bool slowDown;
	/// <summary>Seconds left of the time-stop slow-down; Timer counts it down.</summary>
	public static float slowDownTimer;
	public static Vector2 v2;
	public static Vector3 v3;
	public static Color c;

	/// <summary>Objects registered in Start. Destroyed ones are skipped and dropped, since mGUI hides
	/// OnDestroy.</summary>
	static List<Logic> registered = new List<Logic>();

	protected void Start()
	{
		if (!registered.Contains(this))
		{
			registered.Add(this);
		}
	}

	public void C(float r, float g, float b, float a)
	{
		c = new Color(r, g, b, a);
	}

	public static Vector2 V2(Vector3 vec)
	{
		return new Vector2(vec.x, vec.y);
	}

	/// <summary>Calls a hook on every live object. It runs over a copy and skips objects destroyed on
	/// the way, so a hook may register, remove or destroy objects.</summary>
	static void Notify(System.Action<Logic> hook)
	{
		registered.RemoveAll(l => l == null);
		foreach (Logic l in new List<Logic>(registered))
		{
			if (l != null)
			{
				hook(l);
			}
		}
	}

	public static void GameStart()
	{
		gameStarted = true;
		paused = false;
		slowDown = false;
		gameSpeed = 1;
		Time.timeScale = 1;
		Notify(l => l.OnGameStart());
	}

	/// <summary>Stops game time. Called every frame while a rune tutorial shows, so it only notifies
	/// on the first call.</summary>
	public static void GamePause()
	{
		Time.timeScale = 0;
		if (paused)
		{
			return;
		}
		paused = true;
		Notify(l => l.OnGamePause());
	}

	public static void GameResume()
	{
		paused = false;
		Time.timeScale = 1;
		Notify(l => l.OnGameResume());
	}

	/// <summary>The time-stop rune: enemies run at a quarter speed for 10 seconds times the rune
	/// power upgrade. False if a slow-down already runs or no round runs.</summary>
	public static bool GameSlowDown()
	{
		if (slowDown || !gameStarted)
		{
			return false;
		}
		slowDown = true;
		gameSpeed = 0.25f;
		slowDownTimer = 10 * UpgradesPage.Instance.upgrades[4, 2].GetCurrentValue();
		return true;
	}

	/// <summary>Tutorial slow motion of the whole game until called with false.</summary>
	public static void ForceSlowDown(bool slow)
	{
		Time.timeScale = slow ? 0.1f : 1f;
	}

	/// <summary>Back to the menu in place: every live Logic cleans up its own objects.</summary>
	public static void GameRestart()
	{
		gameStarted = false;
		paused = true;
		slowDown = false;
		gameSpeed = 1;
		Time.timeScale = 1;
		Notify(l => l.OnGameRestart());
	}

	public virtual void OnGameStart()
	{
	}

	public virtual void OnGamePause()
	{
	}

	public virtual void OnGameResume()
	{
	}

	public virtual void OnGameRestart()
	{
	}

	/// <summary>Called by PoolManager when a pooled copy of prefab is handed out again.</summary>
	public virtual void Reinit(GameObject prefab)
	{
	}

	public virtual void Remove()
	{
		PoolManager.Instance.GiveBack(gameObject);
	}
}
