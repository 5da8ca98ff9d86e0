using UnityEngine;

/// <summary>
/// The music and sound switches ("MusicButton", "SoundButton", handled by mGUI), shown with the
/// menus. The two switches are kept in PlayerPrefs under "SettingsPanel" as "music,sound" (1 on,
/// 0 off) and applied to mAudioManager.
/// </summary>
public class SettingsPanel : Panel
{
	public static SettingsPanel Instance;
	public TextMesh musicText;
	public TextMesh soundText;

	private bool musicOn = true;
	private bool soundOn = true;

	void Awake()
	{
		Instance = this;
		string[] s = PlayerPrefs.GetString("SettingsPanel", "").Split(',');
		if (s.Length == 2)
		{
			musicOn = s[0] != "0";
			soundOn = s[1] != "0";
		}
	}

	void Start()
	{
		Apply();
	}

	public void ToggleMusic()
	{
		musicOn = !musicOn;
		Apply();
	}

	public void ToggleSound()
	{
		soundOn = !soundOn;
		Apply();
	}

	private void Apply()
	{
		mAudioManager.Instance.musicOn = musicOn;
		mAudioManager.Instance.soundOn = soundOn;
		musicText.text = "Music: " + (musicOn ? "on" : "off");
		soundText.text = "Sound: " + (soundOn ? "on" : "off");
		PlayerPrefs.SetString("SettingsPanel", (musicOn ? "1" : "0") + "," + (soundOn ? "1" : "0"));
		PlayerPrefs.Save();
	}
}
