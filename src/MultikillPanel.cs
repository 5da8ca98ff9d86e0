using UnityEngine;

/// <summary>
/// Counts kills that come within a short window of each other; highestKillCount is the best
/// such run this round.
/// </summary>
public class MultikillPanel : Logic
{
	public static MultikillPanel Instance;
	public int highestKillCount;
	public int killCount;
	/// <summary>Seconds a kill keeps the count running.</summary>
	public float window = 1f;
	public TextMesh text;
	float timer;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		timer -= Time.deltaTime;
		text.text = timer > 0 && killCount >= 2 ? "Multikill x" + killCount : "";
	}

	public void AddKill()
	{
		killCount = timer > 0 ? killCount + 1 : 1;
		timer = window;
		highestKillCount = Mathf.Max(highestKillCount, killCount);
	}

	public override void OnGameStart()
	{
		base.OnGameStart();
		Clear();
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		Clear();
	}

	void Clear()
	{
		highestKillCount = 0;
		killCount = 0;
		timer = 0;
	}
}
