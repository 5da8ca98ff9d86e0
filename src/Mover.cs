using UnityEngine;

/// <summary>
/// Moves its transform along the curves, offset from its start position; timer is the 0..1 phase
/// and timerFactor the phase per second, looping.
/// </summary>
public class Mover : MonoBehaviour
{
	public float timer;
	public float timerFactor = 0.1f;
	public AnimationCurve xCurve = new AnimationCurve();
	public AnimationCurve yCurve = new AnimationCurve();
	Vector3 start;

	void Start()
	{
		start = transform.localPosition;
	}

	void Update()
	{
		timer = Mathf.Repeat(timer + Time.deltaTime * timerFactor, 1f);
		transform.localPosition = start + new Vector3(xCurve.Evaluate(timer), yCurve.Evaluate(timer), 0);
	}
}
