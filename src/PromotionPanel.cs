using UnityEngine;

/// <summary>
/// Cross-promotion of another game: its button ("PromotionPanel") is up in the menus, and a tap
/// opens the store page. The promotion comes before ads: ShowFirst allows ads once an earlier
/// session has presented it. The info saved is the number of sessions that presented it ("" for
/// none).
/// </summary>
public class PromotionPanel : MonoBehaviour
{
	public static PromotionPanel Instance;
	public GameObject button;
	public string url = "https://play.google.com/store/apps";
	private int sessions;
	private bool presented;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		bool show = mGUI.Instance.Shown && !Logic.gameStarted;
		button.SetActive(show);
		presented |= show;
	}

	public bool ShowFirst()
	{
		return sessions > 0;
	}

	public void ShowPromotion()
	{
		presented = true;
		Application.OpenURL(url);
	}

	public string GetPromotionInfo()
	{
		int count = sessions + (presented ? 1 : 0);
		return count > 0 ? count.ToString() : "";
	}

	/// <summary>
	/// Any other non-empty value an older version stored counts as one session.
	/// </summary>
	public void SetPromotionInfo(string info)
	{
		if (!int.TryParse(info, out sessions))
		{
			sessions = info.Length > 0 ? 1 : 0;
		}
	}
}
