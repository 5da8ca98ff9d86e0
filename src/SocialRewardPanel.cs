using UnityEngine;

/// <summary>
/// Asks the player to share what was just reached; mGUI pauses the round behind it. The share
/// buttons are handled here; "CrossSocialReward" is mGUI's (close and resume).
/// </summary>
public class SocialRewardPanel : Panel
{
	public static SocialRewardPanel Instance;
	public TextMesh title;
	public Collider2D facebookButton;
	public Collider2D twitterButton;
	public Collider2D googleButton;
	public string googleShareUrl = "https://plus.google.com/share?url=";

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (!IsShowing() || !Input.GetMouseButtonUp(0))
		{
			return;
		}
		Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		if (hit == facebookButton)
		{
			mFacebook.Instance.FeedFacebook();
		}
		else if (hit == twitterButton)
		{
			mFacebook.Instance.FeedTwitter();
		}
		else if (hit == googleButton)
		{
			Application.OpenURL(googleShareUrl + System.Uri.EscapeDataString(mFacebook.Instance.link));
		}
	}

	public void SetName(string name)
	{
		title.text = name;
	}

	/// <summary>Showing dims the screen behind, so only the panel's buttons respond.</summary>
	public override void Show(bool show)
	{
		base.Show(show);
		if (show)
		{
			BlackBackground.Instance.Fade = true;
		}
	}
}
