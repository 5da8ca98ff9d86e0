using System.Collections;
using UnityEngine;

/// <summary>
/// The interstitial between rounds. mGUI activates this object and waits on ShowAd, which shows
/// an ad only on every adFrequency-th call and only when the ad network has one ready; otherwise
/// it closes again at once. "CrossAd" closes a shown ad. The object is its own content.
/// </summary>
public class AdvertismentPanel : Panel
{
	/// <summary>Set in Awake while the object is still active, since mGUI reaches it hidden.</summary>
	public static AdvertismentPanel Instance;
	public int adFrequency = 3;
	/// <summary>Real seconds an ad stays up unless closed.</summary>
	public float adTime = 5.0f;
	private int requests;

	public static string GetBannerAdId()
	{
		return "ca-app-pub-3940256099942544/6300978111";
	}

	public static string GetInterstitialAdId()
	{
		return "ca-app-pub-3940256099942544/1033173712";
	}

	void Awake()
	{
		Instance = this;
		Show(false);
	}

	public IEnumerator ShowAd()
	{
		requests++;
		if (requests % adFrequency == 0 && admob.Admob.Instance().isInterstitialReady())
		{
			Show(true);
			float timer = adTime;
			while (IsShowing() && timer > 0)
			{
				timer -= Time.unscaledDeltaTime;
				yield return null;
			}
		}
		else
		{
			Debug.Log("Interstitial skipped");
		}
		Show(false);
	}
}
