/*
 * Each frame after Update, while mNotification is showing, hides the text and resets its Blinker
 * timer.
 */
using UnityEngine;

public class TapToContinue : MonoBehaviour
{

	void Start () {}

	void Update () {

	}

	// change color
	void LateUpdate()
	{
		if (mNotification.Instance.IsShowing())
		{
			Color c = GetComponent<TextMesh>().color;
			c.a = 0f;
			GetComponent<TextMesh>().color = c;
			GetComponent<Blinker>().timer = 0f;
		}
	}
}
