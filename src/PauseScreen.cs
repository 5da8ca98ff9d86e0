using UnityEngine;

/// <summary>
/// The pause menu; its content is "BigPanel" with resume ("PauseButtonPlayNext"), restart and
/// stop. mGUI pauses the round; closing the screen gives game time back, which the restart
/// routine needs, but only if the screen was up.
/// </summary>
public class PauseScreen : Panel
{
	public static PauseScreen Instance;

	void Awake()
	{
		Instance = this;
	}

	public override void Show(bool show)
	{
		if (!show && IsShowing())
		{
			Time.timeScale = 1.0f;
		}
		base.Show(show);
	}
}
