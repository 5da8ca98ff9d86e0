// Stand-in for the admob ad SDK: no ad network here. It logs banners shown and removed by name;
// an interstitial is never ready.
using System.Collections.Generic;
using UnityEngine;

namespace admob
{
	public class AdSize
	{
		public string Name;
		public static AdSize Banner = new AdSize { Name = "Banner" };
		public static AdSize IABBanner = new AdSize { Name = "IABBanner" };
	}

	public class AdPosition
	{
		public const int BOTTOM_CENTER = 5;
	}

	public class Admob
	{
		static Admob instance;
		public readonly HashSet<string> Banners = new HashSet<string>();

		public static Admob Instance()
		{
			if (instance == null) instance = new Admob();
			return instance;
		}

		public void initAdmob(string bannerId, string interstitialId)
		{
			Debug.Log("Admob: init " + bannerId + " " + interstitialId);
		}

		public void showBannerRelative(AdSize size, int position, int marginY, string instanceName)
		{
			Banners.Add(instanceName);
			Debug.Log("Admob: banner " + instanceName + " shown (" + size.Name + ")");
		}

		public void removeBanner(string instanceName)
		{
			Banners.Remove(instanceName);
			Debug.Log("Admob: banner " + instanceName + " removed");
		}

		public bool isInterstitialReady()
		{
			return false;
		}
	}
}
