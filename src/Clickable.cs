using UnityEngine;

/// <summary>
/// A menu button. mGUI ignores a press while ControllingPanel is not showing, plays the hold
/// animation and waits time seconds before it acts on the press.
/// </summary>
public class Clickable : MonoBehaviour
{
	public Panel ControllingPanel;
	/// <summary>True from a press on any Clickable until the next mouse-up (mGUI clears it).</summary>
	public static bool holded;
	public float time = 0.1f;

	private Vector3 scale;
	private bool pressed;

	/// <summary>
	/// Shrinks the button while it is held.
	/// </summary>
	public void Hold()
	{
		holded = true;
		if (!pressed)
		{
			scale = transform.localScale;
			transform.localScale = scale * 0.9f;
			pressed = true;
		}
	}

	void Update()
	{
		if (pressed && !holded)
		{
			transform.localScale = scale;
			pressed = false;
		}
	}
}
