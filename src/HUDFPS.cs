using UnityEngine;

/// <summary>
/// Counts frames over real time since the scene started; the average goes to analytics.
/// </summary>
public class HUDFPS : MonoBehaviour
{
	public static HUDFPS Instance;
	private int frames;
	private float time;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		frames++;
		time += Time.unscaledDeltaTime;
	}

	public float GetAvgFps()
	{
		return time > 0 ? frames / time : 0;
	}
}
