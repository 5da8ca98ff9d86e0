using UnityEngine;

/// <summary>
/// The in-round pause button. Its object is the button itself, named "PauseButton", and is its
/// own content: active only while shown.
/// </summary>
public class PauseButtonPanel : Panel
{
	public static PauseButtonPanel Instance;

	void Awake()
	{
		Instance = this;
	}
}
