using UnityEngine;

/// <summary>
/// The rune bar: life (0), mana (1) and time stop (2). It shows the counts mGUI holds, runs the
/// cooldowns mGUI sets after a use (game seconds, only while a round runs, down to exactly 0) and
/// shows the time to the next refill, which mGUI.CheckRefill writes into refills.
/// </summary>
public class ItemsPanel : Panel
{
	public static ItemsPanel Instance;
	public TextMesh[] counts = new TextMesh[3];
	public TextMesh[] timers = new TextMesh[3];
	public ParticleBurst[] particles = new ParticleBurst[3];
	public float[] cooldownValues = new float[3];
	public float[] refills = new float[3];

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		int max = (int)UpgradesPage.Instance.upgrades[4, 0].GetCurrentValue();
		for (int i = 0; i < 3; i++)
		{
			if (Logic.gameStarted)
			{
				cooldownValues[i] = Mathf.Max(0, cooldownValues[i] - Time.deltaTime);
			}
			int count = i == 0 ? mGUI.Instance.LifePotionsCount : i == 1 ? mGUI.Instance.ManaPotionsCount : mGUI.Instance.TimeStopCount;
			counts[i].text = count.ToString();
			if (Logic.gameStarted && cooldownValues[i] > 0)
			{
				timers[i].text = ((int)cooldownValues[i] + 1).ToString();
			}
			else if (count < max)
			{
				int seconds = (int)Mathf.Max(0, refills[i]);
				timers[i].text = seconds / 3600 + ":" + (seconds % 3600 / 60).ToString("00");
			}
			else
			{
				timers[i].text = "";
			}
		}
	}
}
