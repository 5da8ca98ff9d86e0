using UnityEngine;

/// <summary>
/// A menu page, one of mGUI.Pages. Like a Panel it shows by activating its content child, so only
/// the open page's buttons can be hit. mGUI sends it every press (Process) and the releases it does
/// not handle itself (ProcessUp); pages act on release, as the back key does.
/// </summary>
public class Page : MonoBehaviour
{
	public GameObject content;

	public virtual void Show(bool show)
	{
		content.SetActive(show);
		if (show)
		{
			MainPanel.Instance.ShowBack(true);
		}
	}

	public bool IsShown()
	{
		return content.activeSelf;
	}

	public virtual void Process(Transform command)
	{
	}

	/// <summary>
	/// "BackButton" returns to the page the shop was opened from, or to the main page.
	/// </summary>
	public virtual void ProcessUp(Transform command)
	{
		if (command.name == "BackButton")
		{
			int back = mGUI.Instance.pageToBack;
			mGUI.Instance.pageToBack = -1;
			mGUI.Instance.ChangePage(back >= 0 ? back : (int)mGUI.PAGE.Main);
		}
	}
}
