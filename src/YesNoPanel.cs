using UnityEngine;

/// <summary>
/// The question panel with "YesButton" and "NoButton" (both handled by mGUI). Command names what
/// a yes means ("Exit"); the question text says it.
/// </summary>
public class YesNoPanel : Panel
{
	public static YesNoPanel Instance;
	public string Command = "";
	public TextMesh text;

	void Awake()
	{
		Instance = this;
	}

	public override void Show(bool show)
	{
		text.text = Command == "Exit" ? "Quit the game?" : "Sign out of Google Play?";
		base.Show(show);
	}
}
