using UnityEngine;

/// <summary>
/// Offers full energy for rating the game when energy runs out. mGUI handles "RateUsButton" and
/// the claim button; the panel's own cross ("CrossRateUs") closes it.
/// </summary>
public class RateUsPanel : Panel
{
	public static RateUsPanel Instance;
	public Collider2D cross;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (IsShowing() && Input.GetMouseButtonUp(0) && Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)) == cross)
		{
			Show(false);
			BlackBackground.Instance.Fade = false;
		}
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
