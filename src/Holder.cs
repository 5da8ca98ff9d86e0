/*
 * Rotating status ring whose colour eases toward a target at 4 × timeFactor per Timer.deltaTime.
 * Targets go by priority: before the game starts with no cutscene running, colors[1] at once;
 * ForceOn (above 0 and not below ForceOff) colors[0]; ForceOff ahead of ForceOn colors[1]; Blocked
 * colors[2]; Cooldown colors[3] at once; NoMana colors[4]; otherwise colors[0]. colors needs five
 * entries, and IsReady is true only while the target is colors[0].
 */
using UnityEngine;

public class Holder : MonoBehaviour {
	public Color[] colors;
	private Color currentColor;
	private Color targetColor;
	private Vector3 rotation = new Vector3(0, 0, 90);
	public int ForceOn;
	public int ForceOff;
	public bool NoMana;
	public bool Blocked;
	public bool cooldown;
	public float timeFactor = 1;
	public int defaultColor = 1;

	public bool Cooldown {
		get {
			return cooldown;
		}
		set {
			cooldown = value;
			if (cooldown && ForceOff <= 0) {
				targetColor = colors [3];
				currentColor = colors [3];
			}
		}
	}

	void Awake() {
	}

	SpriteRenderer sp;

	void Start () {
		sp = GetComponentInChildren<SpriteRenderer> ();

		targetColor = colors[defaultColor];
		currentColor = colors[defaultColor];
		if(defaultColor == 1) {
			sp.color = currentColor;
		}
	}
	
	void Update () {
		if(!Logic.gameStarted && !Cutscenes.Instance.working) {
			targetColor = colors[1];
			currentColor = colors[1];
		} else if(ForceOn > 0 && ForceOn >= ForceOff) {
			targetColor = colors[0];
		} else if(ForceOff > ForceOn) {
			targetColor = colors[1];
		} else if(Blocked) {
			targetColor = colors[2];
		} else if(Cooldown) {
			targetColor = colors[3];
			currentColor = colors[3];
		} else if(NoMana) {
			targetColor = colors[4];
		} else {
			targetColor = colors[0];
		}

		currentColor = Color.Lerp(currentColor, targetColor, Timer.deltaTime * 4f * timeFactor);
		sp.color = currentColor;
		transform.Rotate(rotation * Time.deltaTime);
	}

	public bool IsReady()
	{
		if (targetColor==colors [0]) return true;
		return false;
	}
}
