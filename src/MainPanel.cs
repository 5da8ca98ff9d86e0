using UnityEngine;

/// <summary>
/// The frame around the menus: souls and gems counters, energy balls with the refill countdown,
/// the back button (buttons[0] in panels[0]), the action button (buttons[1] in panels[1], named
/// after its command), the menu buttons shown outside a round, and the progress texts.
/// </summary>
public class MainPanel : MonoBehaviour
{
	public static MainPanel Instance;
	/// <summary>Seconds the in-round progress stays hidden after a round starts.</summary>
	public float blockSubBars;
	public GameObject[] buttons;
	public CurrencyCounter[] currencies;
	public GameObject[] energyBalls;
	/// <summary>Seconds to the next energy point.</summary>
	public float EnergyRefill;
	public Panel[] panels;
	public GameObject menuButtons;
	public TextMesh energyText;
	public TextMesh actionText;
	public TextMesh gameProgress;
	public TextMesh levelProgress;

	private bool claimEnergy;

	void Awake()
	{
		Instance = this;
	}

	public void ShowBack(bool show)
	{
		panels[0].Show(show);
	}

	public void showButtons(bool show)
	{
		menuButtons.SetActive(show);
	}

	/// <summary>
	/// Turns the action button into "ClaimEnergy" (the rate-us reward) until called with false.
	/// </summary>
	public void ShowClaimEnergyButton(bool show)
	{
		claimEnergy = show;
		SetAction(show ? "ClaimEnergy" : "", "Claim energy");
	}

	/// <summary>
	/// Shows the action button as command ("" hides it); the energy claim keeps it while shown.
	/// </summary>
	public void SetAction(string command, string label)
	{
		if (claimEnergy && command != "ClaimEnergy")
		{
			return;
		}
		buttons[1].name = command.Length > 0 ? command : "ActionButton";
		actionText.text = label;
		panels[1].Show(command.Length > 0);
	}

	public void SetGameProgess(int level)
	{
		gameProgress.text = "Campaign " + level + "/50";
	}

	public void SetLevelProgress(float progress)
	{
		levelProgress.text = "Progress " + (int)(progress * 100) + "%";
	}

	void Update()
	{
		currencies[0].finalValue = mGUI.Instance.Souls;
		currencies[1].finalValue = mGUI.Instance.Gems;
		int energy = mGUI.Instance.Energy;
		for (int i = 0; i < energyBalls.Length; i++)
		{
			energyBalls[i].SetActive(i < energy);
		}
		int refill = Mathf.Max(0, (int)EnergyRefill);
		energyText.text = "Energy " + energy + "/6" + (energy < 6 ? "  +1 in " + refill / 60 + ":" + (refill % 60).ToString("00") : "");
		blockSubBars = Mathf.Max(0, blockSubBars - Time.deltaTime);
		levelProgress.gameObject.SetActive(Logic.gameStarted && blockSubBars == 0);
	}
}
