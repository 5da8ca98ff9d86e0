using System;
using UnityEngine;

/// <summary>
/// Shares the game's link on Facebook or Twitter by opening their share pages.
/// </summary>
public class mFacebook : MonoBehaviour
{
	public static mFacebook Instance;
	public string link = "https://play.google.com/store/apps";
	public string message = "Defend the dragon with me!";

	void Awake()
	{
		Instance = this;
	}

	public void FeedFacebook()
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(link));
	}

	public void FeedTwitter()
	{
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(message) + "&url=" + Uri.EscapeDataString(link));
	}
}
