/*
 * Offsets an object from its starting local position and scale along a randomly picked animation
 * curve. Shake or MiniShake sets time to 0 and picks a curve and a sign per axis, and Update then
 * moves time up to 1. During rush or madFlappy the state is copied to the Shaker under
 * BackgroundSprite2 so both shake alike.
 */
using UnityEngine;

public class Shaker : MonoBehaviour 
{
	/// <summary>
	/// Starts at 1 so nothing moves until Shake or MiniShake sets it to 0.
	/// </summary>
	private float time = 1;
	private Vector3 startPos;

	public float radius = 0.1f;
	public float power = 2;
	private int curveIndex;
	private float x, y;
	public AnimationCurve[] curves;
	private bool mini;
	private Vector3 localScale;
	private Vector3 shakeScale;

	void Start()
	{
		startPos = transform.localPosition;
		localScale = transform.localScale;
	}

	void Update () 
	{
		if (time<1)
		{
			// Time reaches 1 after about power seconds; Shake(2) gives power 1.3, so roughly 1.3
			// s.
			time += Time.deltaTime*(1/power);
			transform.localPosition = startPos + curves[curveIndex].Evaluate(time)*new Vector3(x,y,0);
			shakeScale.Set(localScale.x+Mathf.Abs(curves[curveIndex].Evaluate(time)/(19.2f*x*8)),localScale.y+Mathf.Abs(curves[curveIndex].Evaluate(time)/(10.8f*y*8)),1);
			transform.localScale = shakeScale;
		}
	}
	
	public void Shake(float pow)
	{
		// A full shake may cut off a running mini shake, while MiniShake only starts when idle.
		if (time >= 1 || mini)
		{
			mini = false;
			power = pow*0.65f;
			time = 0;
			curveIndex = Random.Range(0,curves.Length);
			float amount = Random.Range(0,1f);
			// With radius 0.1 and power 1.3, x is 0.13 or -0.13.
			x = radius*(Random.Range(0,2)==0?-1:1)*power;
			y = radius*(Random.Range(0,2)==0?-1:1)*power;
		
			if (DragonContoller.Instance.rush || DragonContoller.Instance.madFlappy)
			{
				transform.parent.parent.FindChild ("BackgroundSprite2").GetComponentInChildren<Shaker>().Copy(this);
			}
		}
	}

	public void MiniShake(float pow)
	{
		if (time >= 1)
		{
			mini = true;
			power = pow*0.4f;
			time = 0;
			curveIndex = Random.Range(0,curves.Length);
			float amount = Random.Range(0,1f);
			x = radius*(Random.Range(0,2)==0?-1:1)*power;
			y = radius*(Random.Range(0,2)==0?-1:1)*power;
			
			if (DragonContoller.Instance.rush || DragonContoller.Instance.madFlappy)
			{
				transform.parent.parent.FindChild ("BackgroundSprite2").GetComponentInChildren<Shaker>().Copy(this);
			}
		}
	}

	public void Copy(Shaker shaker)
	{
		this.mini = shaker.mini;
		this.power = shaker.power;
		this.time = shaker.time;
		this.curveIndex = shaker.curveIndex;
		this.x = shaker.x;
		this.y = shaker.y;
	}
}
