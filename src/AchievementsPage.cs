using UnityEngine;
using System;

/// <summary>
/// The missions page: achievements ("Achi0".."Achi10") and three daily quests ("Quest0".."Quest2").
/// Each counts one ACH: achievements its total progress, quests the progress since the day's roll.
/// A selected entry that is complete and unclaimed turns MainPanel's action button into
/// "ClaimSouls", which pays its reward.
/// </summary>
public class AchievementsPage : Page
{
	public enum ACH
	{
		GatherSouls,
		Consumables,
		Return,
		Campaign,
		Bombs,
	}

	public static AchievementsPage Instance;
	/// <summary>False while SetAchievements applies a save: no notices then.</summary>
	public bool loaded;
	public TextMesh[] achievementTexts;
	public TextMesh[] questTexts;

	/// <summary>Achievements: what they count, the goal and the souls paid. Entry 10 is the
	/// return achievement the midnight reminder points at (IsPartCompleted(10)).</summary>
	private ACH[] types = new ACH[] { ACH.Campaign, ACH.GatherSouls, ACH.Consumables, ACH.Bombs, ACH.Campaign, ACH.GatherSouls, ACH.Consumables, ACH.Bombs, ACH.Campaign, ACH.GatherSouls, ACH.Return };
	private int[] goals = new int[] { 1, 100, 1, 5, 5, 1000, 10, 50, 10, 5000, 1 };
	private int[] rewards = new int[] { 50, 50, 50, 100, 150, 200, 200, 250, 300, 500, 1000 };
	/// <summary>The daily quests to roll from.</summary>
	private ACH[] questTypes = new ACH[] { ACH.Campaign, ACH.Campaign, ACH.GatherSouls, ACH.GatherSouls, ACH.Consumables, ACH.Bombs };
	private int[] questGoals = new int[] { 1, 3, 300, 1000, 2, 10 };
	private int[] questRewards = new int[] { 40, 100, 60, 150, 60, 80 };

	private int[] progress;
	private bool[] claimed;
	private bool hasClaimed;
	private int[] quests;
	private int[] questProgress;
	private bool[] questClaimed;
	private string questDay;
	/// <summary>Selected entry: achievements first, then the quests; -1 none.</summary>
	private int selected = -1;

	void Awake()
	{
		Instance = this;
		SetAchievements("");
		loaded = false;
	}

	public void AddAchievementState(ACH achievement, int amount)
	{
		int before = ClaimableCount();
		int previous = progress[(int)achievement];
		progress[(int)achievement] += amount;
		for (int i = 0; i < types.Length; i++)
		{
			// An achievement completed while a round runs offers to share it.
			if (loaded && !Logic.paused && types[i] == achievement && previous < goals[i] && IsPartCompleted(i))
			{
				mGUI.Instance.ShowSocialReward(Describe(types[i], goals[i]));
			}
		}
		for (int i = 0; i < quests.Length; i++)
		{
			if (questTypes[quests[i]] == achievement)
			{
				questProgress[i] += amount;
			}
		}
		if (loaded && ClaimableCount() > before)
		{
			mNotification.Instance.ShowError("Mission complete!", Color.yellow);
		}
		MainMenuPage.Instance.RefreshMissionCounter();
	}

	public int ClaimableCount()
	{
		int count = 0;
		for (int i = 0; i < types.Length; i++)
		{
			if (IsPartCompleted(i) && !claimed[i])
			{
				count++;
			}
		}
		for (int i = 0; i < quests.Length; i++)
		{
			if (questProgress[i] >= questGoals[quests[i]] && !questClaimed[i])
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>A reward is ready to claim.</summary>
	public bool ShouldBlink()
	{
		return ClaimableCount() > 0;
	}

	/// <summary>A reward was claimed at least once.</summary>
	public bool HasClaimed()
	{
		return hasClaimed;
	}

	/// <summary>Achievement part has reached its goal.</summary>
	public bool IsPartCompleted(int part)
	{
		return progress[(int)types[part]] >= goals[part];
	}

	/// <summary>
	/// Rolls three different quests when a new day started since the last roll, or when forced.
	/// </summary>
	public void RerollQuests(bool force)
	{
		string today = DateTime.Now.ToString("yyyyMMdd");
		if (!force && questDay == today)
		{
			return;
		}
		questDay = today;
		for (int i = 0; i < quests.Length; i++)
		{
			int quest;
			do
			{
				quest = UnityEngine.Random.Range(0, questTypes.Length);
			}
			while (Array.IndexOf(quests, quest, 0, i) >= 0);
			quests[i] = quest;
			questProgress[i] = 0;
			questClaimed[i] = false;
		}
		MainMenuPage.Instance.RefreshMissionCounter();
	}

	/// <summary>
	/// Cheat: every achievement and quest reaches its goal.
	/// </summary>
	public void CheatAchi()
	{
		for (int i = 0; i < types.Length; i++)
		{
			progress[(int)types[i]] = Mathf.Max(progress[(int)types[i]], goals[i]);
		}
		for (int i = 0; i < quests.Length; i++)
		{
			questProgress[i] = Mathf.Max(questProgress[i], questGoals[quests[i]]);
		}
		MainMenuPage.Instance.RefreshMissionCounter();
	}

	/// <summary>
	/// "k=v" pairs joined by ",": the progress per ACH (by name), "claimed" (claimed achievement
	/// indexes joined by "."), "hasClaimed", the quest day "day", and per quest i "q"+i (its quest),
	/// "qp"+i (progress) and "qc"+i (claimed).
	/// </summary>
	public string GetAchievementsString()
	{
		string result = "";
		foreach (ACH ach in Enum.GetValues(typeof(ACH)))
		{
			result += ach + "=" + progress[(int)ach] + ",";
		}
		string claimedList = "";
		for (int i = 0; i < claimed.Length; i++)
		{
			if (claimed[i])
			{
				claimedList += (claimedList.Length == 0 ? "" : ".") + i;
			}
		}
		result += "claimed=" + claimedList + ",hasClaimed=" + (hasClaimed ? 1 : 0) + ",day=" + questDay;
		for (int i = 0; i < quests.Length; i++)
		{
			result += ",q" + i + "=" + quests[i] + ",qp" + i + "=" + questProgress[i] + ",qc" + i + "=" + (questClaimed[i] ? 1 : 0);
		}
		return result;
	}

	/// <summary>
	/// Resets to a fresh state, then applies the pairs of GetAchievementsString; "" is a fresh
	/// state, and anything it does not know (older saves) is skipped.
	/// </summary>
	public void SetAchievements(string data)
	{
		progress = new int[Enum.GetValues(typeof(ACH)).Length];
		claimed = new bool[types.Length];
		hasClaimed = false;
		quests = new int[] { 0, 2, 4 };
		questProgress = new int[3];
		questClaimed = new bool[3];
		questDay = "";
		selected = -1;
		foreach (string pair in data.Split(','))
		{
			string[] kv = pair.Split('=');
			if (kv.Length != 2)
			{
				continue;
			}
			string key = kv[0];
			int value;
			int.TryParse(kv[1], out value);
			if (key == "claimed")
			{
				foreach (string index in kv[1].Split('.'))
				{
					int i;
					if (int.TryParse(index, out i) && i >= 0 && i < claimed.Length)
					{
						claimed[i] = true;
					}
				}
			}
			else if (key == "hasClaimed")
			{
				hasClaimed = value == 1;
			}
			else if (key == "day")
			{
				questDay = kv[1];
			}
			else if (key.Length == 2 && key[0] == 'q' && key[1] >= '0' && key[1] <= '2')
			{
				quests[key[1] - '0'] = Mathf.Clamp(value, 0, questTypes.Length - 1);
			}
			else if (key.Length == 3 && key.StartsWith("qp") && key[2] >= '0' && key[2] <= '2')
			{
				questProgress[key[2] - '0'] = value;
			}
			else if (key.Length == 3 && key.StartsWith("qc") && key[2] >= '0' && key[2] <= '2')
			{
				questClaimed[key[2] - '0'] = value == 1;
			}
			else
			{
				foreach (ACH ach in Enum.GetValues(typeof(ACH)))
				{
					if (key == ach.ToString())
					{
						progress[(int)ach] = value;
					}
				}
			}
		}
		loaded = true;
	}

	public override void Show(bool show)
	{
		base.Show(show);
		selected = -1;
		UpdateAction();
	}

	public override void ProcessUp(Transform command)
	{
		if (command.name.StartsWith("Achi"))
		{
			selected = int.Parse(command.name.Substring(4));
			UpdateAction();
		}
		else if (command.name.StartsWith("Quest"))
		{
			selected = types.Length + int.Parse(command.name.Substring(5));
			UpdateAction();
		}
		else if (command.name == "ClaimSouls")
		{
			Claim();
		}
		else
		{
			base.ProcessUp(command);
		}
	}

	private bool SelectedClaimable()
	{
		if (selected < 0)
		{
			return false;
		}
		if (selected < types.Length)
		{
			return IsPartCompleted(selected) && !claimed[selected];
		}
		int q = selected - types.Length;
		return questProgress[q] >= questGoals[quests[q]] && !questClaimed[q];
	}

	private int SelectedReward()
	{
		return selected < types.Length ? rewards[selected] : questRewards[quests[selected - types.Length]];
	}

	private void UpdateAction()
	{
		if (IsShown() && SelectedClaimable())
		{
			MainPanel.Instance.SetAction("ClaimSouls", "Claim " + SelectedReward() + " souls");
		}
		else
		{
			MainPanel.Instance.SetAction("", "");
		}
	}

	private void Claim()
	{
		if (!SelectedClaimable())
		{
			return;
		}
		if (selected < types.Length)
		{
			claimed[selected] = true;
		}
		else
		{
			questClaimed[selected - types.Length] = true;
		}
		hasClaimed = true;
		mGUI.Instance.Souls += SelectedReward();
		mAudioManager.Instance.PlayGui(5);
		mGUI.Instance.particlesOnBuy.transform.position = MainPanel.Instance.buttons[1].transform.position;
		mGUI.Instance.particlesOnBuy.color = Color.yellow;
		mGUI.Instance.particlesOnBuy.Burst();
		mGUI.Instance.SaveSettings();
		MainMenuPage.Instance.RefreshMissionCounter();
		UpdateAction();
	}

	/// <summary>
	/// The text of daily quest i, e.g. "Win 3 levels 1/3 +100".
	/// </summary>
	public string GetQuestText(int i)
	{
		return Describe(questTypes[quests[i]], questGoals[quests[i]]) + " " + Mathf.Min(questProgress[i], questGoals[quests[i]]) + "/" + questGoals[quests[i]] + " +" + questRewards[quests[i]];
	}

	private string Describe(ACH ach, int goal)
	{
		switch (ach)
		{
		case ACH.Campaign:
			return "Win " + goal + (goal == 1 ? " level" : " levels");
		case ACH.GatherSouls:
			return "Gather " + goal + " souls";
		case ACH.Consumables:
			return "Use " + goal + (goal == 1 ? " rune" : " runes");
		case ACH.Bombs:
			return "Blow up " + goal + " enemies";
		default:
			return "Come back another day";
		}
	}

	void Update()
	{
		if (!IsShown())
		{
			return;
		}
		for (int i = 0; i < types.Length; i++)
		{
			achievementTexts[i].text = (selected == i ? "> " : "") + Describe(types[i], goals[i]) + " " + Mathf.Min(progress[(int)types[i]], goals[i]) + "/" + goals[i] + " +" + rewards[i] + (claimed[i] ? " (claimed)" : IsPartCompleted(i) ? " (ready)" : "");
		}
		for (int i = 0; i < quests.Length; i++)
		{
			questTexts[i].text = (selected == types.Length + i ? "> " : "") + GetQuestText(i) + (questClaimed[i] ? " (claimed)" : questProgress[i] >= questGoals[quests[i]] ? " (ready)" : "");
		}
	}
}
