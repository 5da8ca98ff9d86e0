using UnityEngine;

/// <summary>
/// Reminds the player of the day's quests (AchievementsPage.GetQuestText) for a few seconds when a
/// round starts.
/// </summary>
public class DailyQuestInGame : MonoBehaviour
{
	public static DailyQuestInGame Instance;
	public TextMesh text;
	public float showTime = 3.0f;
	private float timer;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		timer = Mathf.Max(0, timer - Time.unscaledDeltaTime);
		text.gameObject.SetActive(timer > 0);
	}

	public void Show()
	{
		text.text = "Daily quests";
		for (int i = 0; i < 3; i++)
		{
			text.text += "\n" + AchievementsPage.Instance.GetQuestText(i);
		}
		timer = showTime;
		text.gameObject.SetActive(true);
	}
}
