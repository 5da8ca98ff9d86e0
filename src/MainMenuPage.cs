using UnityEngine;

/// <summary>
/// The main page: "Play" (level selection), "Upgrades", "Missions" (with the badge of rewards
/// ready to claim) and "Credits"; "ExitButton" is handled by mGUI. A press on the FunnyEye spins it.
/// </summary>
public class MainMenuPage : Page
{
	public static MainMenuPage Instance;
	public TextMesh missionCounter;

	void Awake()
	{
		Instance = this;
	}

	public override void Show(bool show)
	{
		base.Show(show);
		if (show)
		{
			MainPanel.Instance.ShowBack(false);
			RefreshMissionCounter();
		}
	}

	public override void Process(Transform command)
	{
		FunnyEye eye = command.GetComponent<FunnyEye>();
		if (eye != null)
		{
			eye.Spin();
		}
	}

	public override void ProcessUp(Transform command)
	{
		if (command.name == "Play")
		{
			mGUI.Instance.ChangePage((int)mGUI.PAGE.LevelSelection);
		}
		else if (command.name == "Upgrades")
		{
			mGUI.Instance.ChangePage((int)mGUI.PAGE.Upgrades);
		}
		else if (command.name == "Missions")
		{
			mGUI.Instance.ChangePage((int)mGUI.PAGE.Achievements);
		}
		else if (command.name == "Credits")
		{
			mGUI.Instance.ChangePage((int)mGUI.PAGE.Credits);
		}
	}

	/// <summary>
	/// The badge on "Missions": how many rewards are ready, hidden at none.
	/// </summary>
	public void RefreshMissionCounter()
	{
		int count = AchievementsPage.Instance.ClaimableCount();
		missionCounter.text = count.ToString();
		missionCounter.gameObject.SetActive(count > 0);
	}
}
