using UnityEngine;

/// <summary>
/// Offers full energy for rating the game when energy runs out: MainPanel's action button becomes
/// "ClaimEnergy" and the panel's own cross ("CrossRateUs") closes it, both handled by mGUI. The store
/// link, "RateUsButton", is on the main page: while this panel dims the screen mGUI lets only the
/// claim and the cross through.
/// </summary>
public class RateUsPanel : Panel
{
	public static RateUsPanel Instance;

	void Awake()
	{
		Instance = this;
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
