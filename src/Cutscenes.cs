using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the intro of the levels listed in levels before their round starts, and the light
/// flash of thunder bolts.
/// </summary>
public class Cutscenes : Logic
{
	public static Cutscenes Instance;
	public bool working;
	/// <summary>Campaign levels (zero-based) that open with a cutscene.</summary>
	public int[] levels;
	public float duration = 4f;
	/// <summary>The scene's light; its colour is the flash, decaying back to normal.</summary>
	public SpriteRenderer lightSprite;
	public Color normalLight = new Color(1, 1, 1, 0);
	public Color lightColor = new Color(1, 1, 1, 0);

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		lightColor = Color.Lerp(lightColor, normalLight, Time.deltaTime * 5);
		lightSprite.color = lightColor;
	}

	/// <summary>True if level has a cutscene; it then starts the round itself when it ends.</summary>
	public bool PlayCutscene(int level)
	{
		if (System.Array.IndexOf(levels, level) < 0)
		{
			return false;
		}
		StartCoroutine(Play(level));
		return true;
	}

	IEnumerator Play(int level)
	{
		working = true;
		Debug.Log("Cutscene " + (level + 1));
		mAudioManager.Instance.SetMusicType(mAudioManager.MusicType.Cutscene);
		yield return new WaitForSeconds(duration);
		working = false;
		DragonContoller.Instance.unblockLastHead = true;
		Logic.GameStart();
		DailyQuestInGame.Instance.Show();
	}

	public void SetLightOverride(Color color)
	{
		lightColor = color;
	}

	public override void OnGameRestart()
	{
		base.OnGameRestart();
		StopAllCoroutines();
		working = false;
	}
}
