using UnityEngine;

/// <summary>
/// Music and sound effects by id. There is no sound device here: a sound starts one of a few
/// AudioSource components with a blank clip, unless sound is off or faded out; the music plays on a
/// source of its own while it is on and not faded out. The unit loops are only counted.
/// </summary>
public class mAudioManager : Logic
{
	public enum MusicType {
		menu,
		Cutscene,
		game,
		endOfRound,
		endOfRoundLost,
	}

	public static mAudioManager Instance;
	public MusicType musicType;
	bool musicSet;
	public bool musicFadedOut;
	public bool soundFadedOut;
	/// <summary>The settings switches (SettingsPanel).</summary>
	public bool musicOn = true;
	public bool soundOn = true;
	/// <summary>How many units or auras want each loop; a loop plays while its count is above 0.</summary>
	public int shieldLoops;
	public int shipLoops;
	public int rollingLoops;
	AudioSource[] sources;
	AudioSource music;
	int lastSource;

	void Awake()
	{
		Instance = this;
		sources = new AudioSource[16];
		for (int i = 0; i < sources.Length; i++)
		{
			sources[i] = gameObject.AddComponent<AudioSource>();
			sources[i].clip = AudioClip.Create("Sound", 44100, 1, 44100, false);
		}
		music = gameObject.AddComponent<AudioSource>();
		music.clip = AudioClip.Create("Music", 44100, 1, 44100, false);
		music.loop = true;
	}

	void Update()
	{
		bool play = musicOn && !musicFadedOut;
		if (play && !music.isPlaying)
		{
			music.Play();
		}
		else if (!play && music.isPlaying)
		{
			music.Stop();
		}
	}

	public override void OnGameStart()
	{
		base.OnGameStart();
		SetMusicType(MusicType.game);
	}

	public override void OnGameResume()
	{
		base.OnGameResume();
		SetMusicType(Cutscenes.Instance.working ? MusicType.Cutscene : MusicType.game);
	}

	public void SetMusicType(MusicType type)
	{
		if (!musicSet || type != musicType)
		{
			Debug.Log("Music: " + type);
		}
		musicSet = true;
		musicType = type;
	}

	public void FadeOutMusic()
	{
		musicFadedOut = true;
	}

	public void FadeInMusic()
	{
		musicFadedOut = false;
	}

	public void FadeOutSound()
	{
		soundFadedOut = true;
	}

	public void FadeInSound()
	{
		soundFadedOut = false;
	}

	/// <summary>A handle for a new sound: the next source, round robin, started unless sound is off
	/// or faded out.</summary>
	int Take()
	{
		lastSource = (lastSource + 1) % sources.Length;
		sources[lastSource].loop = false;
		if (soundOn && !soundFadedOut)
		{
			sources[lastSource].Play();
		}
		return lastSource;
	}

	public void PlayGui(int index)
	{
		Take();
	}

	public int PlayVar(int index)
	{
		return Take();
	}

	public void WeaponAttack(int index)
	{
		Take();
	}

	public void DeathSound(int index)
	{
		Take();
	}

	public void DragonShot(int index)
	{
		Take();
	}

	public void PlayDragon(int index)
	{
		Take();
	}

	public void Sparks()
	{
		Take();
	}

	/// <summary>Starts the flame loop; the handle goes to Stop.</summary>
	public int Flames()
	{
		int id = Take();
		sources[id].loop = true;
		return id;
	}

	public AudioSource GetSound(int soundId)
	{
		return sources[soundId];
	}

	/// <summary>Stops a sound by handle; -1 is no sound.</summary>
	public void Stop(int soundId)
	{
		if (soundId >= 0)
		{
			sources[soundId].loop = false;
			sources[soundId].Stop();
		}
	}

	public void ShieldLoopEnable(bool enable)
	{
		shieldLoops += enable ? 1 : -1;
	}

	public void ShipLoopEnable(bool enable)
	{
		shipLoops += enable ? 1 : -1;
	}

	public void RollingLoopEnable(bool enable)
	{
		rollingLoops += enable ? 1 : -1;
	}
}
