using UnityEngine;

/// <summary>
/// The end-of-round screen: result, souls earned (counted up over animationTime seconds of real
/// time) and score, with the restart, next and stop buttons, which mGUI honours once
/// finishedAnimate is set.
/// </summary>
public class EndScreenPanel : Panel
{
	public static EndScreenPanel Instance;
	public TextMesh resultText;
	public TextMesh rewardText;
	public TextMesh scoreText;
	public float animationTime = 1.0f;
	public bool Shown;
	public bool finishedAnimate;
	private int reward;
	private float timer;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (!Shown || finishedAnimate)
		{
			return;
		}
		timer = Mathf.Min(timer + Time.unscaledDeltaTime, animationTime);
		rewardText.text = "+" + (int)(reward * timer / animationTime) + " souls";
		if (timer == animationTime)
		{
			finishedAnimate = true;
		}
	}

	public void ShowWin(bool show, bool win, int reward, string score, int record)
	{
		if (show)
		{
			resultText.text = win ? "Victory" : "Defeat";
			scoreText.text = score;
			this.reward = reward;
			rewardText.text = "+0 souls";
		}
		Show(show);
	}

	public override void Show(bool show)
	{
		Shown = show;
		finishedAnimate = false;
		timer = 0;
		base.Show(show);
	}

	public override bool IsShown()
	{
		return Shown && finishedAnimate;
	}
}
