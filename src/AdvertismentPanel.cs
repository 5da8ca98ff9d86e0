using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AdvertismentPanel : MonoBehaviour
{
	public static AdvertismentPanel Instance;
	public static string GetBannerAdId() { return default; }
	public static string GetInterstitialAdId() { return default; }
	public void Show(bool show) { }
	public IEnumerator ShowAd() { yield break; }
}
