using UnityEngine;

/// <summary>
/// Level selection: "PlayButton" plays the next campaign level, "PlayHardButton" (shown while
/// mGUI.HardcoreAvailable) the next hard level, "Challenge0".."Challenge4" the challenges, each
/// with its best record.
/// </summary>
public class ChallengePage : Page
{
	public static ChallengePage Instance;
	/// <summary>Play presses since the last round started (PlayGame sets it to -10).</summary>
	public int triedToPlay;
	public TextMesh levelText;
	public GameObject playHardButton;
	public TextMesh hardText;
	public TextMesh[] challengeTexts;

	void Awake()
	{
		Instance = this;
	}

	public override void ProcessUp(Transform command)
	{
		if (command.name == "PlayButton")
		{
			triedToPlay++;
			Spawner.Instance.currentChallenge = -1;
			mGUI.Instance.hardcore = false;
			mGUI.Instance.CurrentLevel = mGUI.Instance.Level;
			mGUI.Instance.PlayGame(false);
		}
		else if (command.name == "PlayHardButton" && mGUI.Instance.HardcoreAvailable(mGUI.Instance.HardcoreLevel))
		{
			triedToPlay++;
			Spawner.Instance.currentChallenge = -1;
			mGUI.Instance.hardcore = true;
			mGUI.Instance.PlayGame(false);
		}
		else if (command.name.StartsWith("Challenge"))
		{
			int challenge = int.Parse(command.name.Substring(9));
			triedToPlay++;
			Spawner.Instance.currentChallenge = challenge;
			mGUI.Instance.hardcore = false;
			mGUI.Instance.PlayGame(true);
		}
		else
		{
			base.ProcessUp(command);
		}
	}

	void Update()
	{
		if (!IsShown())
		{
			return;
		}
		levelText.text = LevelDetailsPanel.Instance.GetName(mGUI.Instance.Level);
		playHardButton.SetActive(mGUI.Instance.HardcoreAvailable(mGUI.Instance.HardcoreLevel));
		hardText.text = LevelDetailsPanel.Instance.GetName(mGUI.Instance.HardcoreLevel) + " - Hard";
		for (int i = 0; i < challengeTexts.Length; i++)
		{
			challengeTexts[i].text = LevelDetailsPanel.Instance.GetChallengeName(i) + "\nBest " + mGUI.Instance.GetRecordString(i);
		}
	}
}
