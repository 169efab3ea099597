/*
 * Keeps one persistent audio object that owns five AudioSources: looping background and music
 * sources, a shared effects source and two cone-effect sources. Static play and stop methods send
 * clips to those sources through the singleton after checking on/off preferences saved in
 * PlayerPrefs. Awake must run first, because it sets the singleton and creates the sources that
 * Start, the volume properties and LateUpdate use. LateUpdate runs music fades driven by the
 * public fadeOutSound and fadeInSound flags. The toggle methods flip a preference, save it and
 * apply it to the live sources at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {

    public static SoundManager instance;

	[HideInInspector]
	public AudioSource musicAudio;
	AudioSource bgAudio;
	[HideInInspector]
	public AudioSource soundFx;

	public AudioClip Bg1;
	public AudioClip BgDriveSound;

	private const string SOUND_PREF_KEY = "SoundPreference";
	
	private const int SOUND_OFF = 0;
	
	private const int SOUND_ON = 1;

	private const string MUSIC_PREF_KEY = "MusicPreference";

	private const int MUSIC_OFF = 0;

	private const int MUSIC_ON = 1;

	/// <summary>
	/// Both preferences are static, so IsSoundOff and IsMusicOff work before any instance exists;
	/// they start ON and are reloaded from PlayerPrefs in Awake and after each level load, where a
	/// missing key also reads as ON.
	/// </summary>
	private static int soundPreference = SOUND_ON;

	private static int musicPreference = MUSIC_ON;

	[Space]
	public AudioClip commonButtonSound;

	[HideInInspector]
	public bool fadeOutSound;

	[HideInInspector]
	public bool fadeInSound;

	private float bgMusicValue;

	[HideInInspector]
	public AudioSource coneAudioSource;
	[HideInInspector]
	public AudioSource coneAudioSource2;

	public AudioClip Fx_Land;
	public AudioClip Fx_CrashThud;
	public AudioClip Fx_ShakePic;
	public AudioClip Fx_Stamp;
	public AudioClip Fx_Perfect;
	public AudioClip Fx_Drift;
	public AudioClip Fx_Crash;
	public AudioClip Fx_HandBrake;
	public AudioClip Fx_Burnout;
	public AudioClip Fx_SmallPop;
	public AudioClip Fx_LevelCompleteFlash;
	public AudioClip Fx_LargePop;
	public AudioClip[] Fx_Obstacle;

    /// <summary>
    /// The three volume properties use the singleton's sources with no null check, so they need
    /// Awake to have run.
    /// </summary>
    public static float BgAudioVolume
	{
        get
		{
            return instance.bgAudio.volume;
        }
        set
		{
            instance.bgAudio.volume = value;
        }
    }

    public static float MusicVolume
	{
        get
		{
            return instance.musicAudio.volume;
        }
        set
		{
            instance.musicAudio.volume = value;
        }
    }

    public static float SoundVolume
	{
        get
		{
            return instance.soundFx.volume;
        }
        set
		{
            instance.soundFx.volume = value;
        }
    }

	void OnLevelWasLoaded(int i){
		musicPreference = PlayerPrefs.GetInt(MUSIC_PREF_KEY, MUSIC_ON);
		soundPreference = PlayerPrefs.GetInt(SOUND_PREF_KEY, SOUND_ON);
	}
	
    /// <summary>
    /// A later copy of this object destroys itself and returns before adding sources, so only the
    /// first instance owns AudioSources.
    /// </summary>
    void Awake ()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		musicPreference = PlayerPrefs.GetInt(MUSIC_PREF_KEY, MUSIC_ON);
		soundPreference = PlayerPrefs.GetInt(SOUND_PREF_KEY, SOUND_ON);
		bgMusicValue = 0.65f;
		bgAudio = gameObject.AddComponent<AudioSource>();
		bgAudio.loop = true;
		bgAudio.volume = bgMusicValue;
		
		musicAudio = gameObject.AddComponent<AudioSource>();
		musicAudio.loop = true;
		musicAudio.volume = bgMusicValue;
		
		soundFx = gameObject.AddComponent<AudioSource>();
		soundFx.volume = 1f;

		coneAudioSource = gameObject.AddComponent<AudioSource>();
		coneAudioSource.volume = 1f;

		coneAudioSource2 = gameObject.AddComponent<AudioSource>();
		coneAudioSource2.volume = 1f;
	}

    // Use this for initialization
    void Start () {
		fadeInSound = false;
		fadeOutSound = false;

		if(musicPreference == MUSIC_OFF)
		{
			musicAudio.volume = 0f;
		} 
		else
		{
			musicAudio.volume = bgMusicValue;
		}

		if (IsSoundOff())
		{
			bgAudio.volume = 0f;
			soundFx.volume = 0f;
		} 
		else
		{
			bgAudio.volume = bgMusicValue;
			soundFx.volume = 1f;
		}
    }

	#region Local Audio
	public static void PlaySfx(AudioClip clip)
	{
		// With sound off or no instance, the call does nothing.
		if (IsSoundOff() || instance == null) return;
		
		instance.PlaySound(clip, instance.soundFx);
	}

	public static void PlaySfx(AudioClip clip, float volume)
	{
		if (IsSoundOff() || instance == null) return;
		
		instance.PlaySound(clip, instance.soundFx, volume);
	}

	public static void PlayConeSfx(AudioClip clip, float volume)
	{
		if (IsSoundOff() || instance == null) return;

		// The first idle cone source takes the clip; if both are busy it falls back to the shared
		// effects source, so a third overlapping cone sound still plays.
		if(!instance.coneAudioSource.isPlaying)
		{
			instance.PlaySound(clip, instance.coneAudioSource, volume);
		}
		else if(!instance.coneAudioSource2.isPlaying)
		{
			instance.PlaySound(clip, instance.coneAudioSource2, volume);
		}
		else
		{
			instance.PlaySound(clip, instance.soundFx, volume);
		}
	}

	public static void StopBgAudio(string nameBgAudio)
	{
		if(instance == null) Debug.Log("No SoundManager Found");
	}

	public static void StopSfx(AudioClip clip)
	{
		if(instance == null)
		{
			Debug.Log("No SoundManager Found");
			return;
		}
		if(instance.soundFx.isPlaying)
		{
			instance.soundFx.Stop();
		}
	}

	public static void StopMusic(AudioClip clip)
	{
		if(instance == null)
		{
			Debug.Log("No SoundManager Found");
			return;
		}

		if(IsMusicOff()) return;
		
		if(instance.musicAudio.isPlaying)
		{
			instance.musicAudio.Stop();
		}
	}

	public static void PlayMusic(AudioClip clip)
	{
		if(instance == null)
		{
			Debug.Log("No SoundManager found");
			return;
		}

		// The clip is set before the music check so that ToggleMusic can start this clip when
		// music is turned back on.
		instance.musicAudio.clip = clip;
		if(IsMusicOff()) return;
		
		instance.musicAudio.Play();
	}
	
	void StopMusic(string name, AudioClip[] pool, AudioSource audio)
	{
		foreach(AudioClip s in pool)
		{
			if(s.name == name)
			{
				StopMusic(s, audio);
			}
		}
	}
	
	void StopMusic(AudioClip clip, AudioSource audioOut)
	{
		if(audioOut.isPlaying)
		{
			audioOut.Stop();
		}
	}

	void PlaySound(AudioClip clip, AudioSource audioOut)
	{
		// PlayOneShot also scales by the source's own volume: a click on bgAudio at 0.65 with
		// SoundVolume 1 plays at 0.65.
		audioOut.PlayOneShot(clip, SoundVolume);
	}
	
	void PlaySound(AudioClip clip, AudioSource audioOut, float volume)
	{
		audioOut.PlayOneShot(clip, volume);	
	}

	public void ButtonSound()
	{
		if (IsSoundOff()) return;

		// Plays on bgAudio rather than soundFx, so StopSfx does not cut button clicks.
		PlaySound(commonButtonSound, instance.bgAudio);
	}
	#endregion

	void LateUpdate () {
		// Fade-out runs first and clears fadeInSound, so it wins if both flags are set. At 60 fps
		// each frame closes about 0.8% of the gap to 0.01, so the 0.05 threshold ends the fade and
		// snaps the volume to 0. Unscaled time keeps fades running in slow motion.
		if(fadeOutSound)
		{
			if(!IsMusicOff())
			{
				fadeInSound = false;
				MusicVolume = Mathf.Lerp(MusicVolume, 0.01f, 0.5f * Time.unscaledDeltaTime);
				if(MusicVolume < 0.05f)
				{
					fadeOutSound = false;
					MusicVolume = 0f;
				}
			}
		}

		if(!IsMusicOff())
		{
			// Fade-in targets 1, not the 0.65 base, and snaps to 1 above 0.95.
			if(fadeInSound)
			{
				fadeOutSound = false;
				MusicVolume = Mathf.Lerp(MusicVolume, 1f, 0.5f * Time.unscaledDeltaTime);
				if(MusicVolume > 0.95f)
				{
					fadeInSound = false;
					MusicVolume = 1f;
				}
			}	
		}
	}

	public static bool IsSoundOff()
	{
		return soundPreference == SOUND_OFF;
	}
	
	public static bool IsMusicOff()
	{
		return musicPreference == MUSIC_OFF;
	}

	/// <summary>
	/// UnPause resumes a paused clip. If nothing is playing afterwards, for example because music
	/// was off when PlayMusic set the clip, the base volume is restored and the clip starts from
	/// the beginning.
	/// </summary>
	public void ToggleMusic()
	{
		if(IsMusicOff())
		{
			musicPreference = MUSIC_ON;
			PlayerPrefs.SetInt(MUSIC_PREF_KEY, MUSIC_ON);
			musicAudio.UnPause();
			if(!musicAudio.isPlaying)
			{
				musicAudio.volume = bgMusicValue;
				musicAudio.Play();
			}
		}
		else
		{
			musicPreference = MUSIC_OFF;	
			PlayerPrefs.SetInt(MUSIC_PREF_KEY, MUSIC_OFF);
			musicAudio.Pause();
		}
	}

	/// <summary>
	/// Only soundFx volume changes here; bgAudio keeps its volume, and the IsSoundOff checks block
	/// new clips instead.
	/// </summary>
	public void ToggleSound()
	{
		if(IsSoundOff())
		{
			soundPreference = SOUND_ON;
			PlayerPrefs.SetInt(SOUND_PREF_KEY, SOUND_ON);
			SoundVolume = 1f;
		}
		else
		{
			soundPreference = SOUND_OFF;
			PlayerPrefs.SetInt(SOUND_PREF_KEY, SOUND_OFF);
			SoundVolume = 0f;
		}
	}

	void SetMuteSound(bool muteStatus)
	{
		bgAudio.mute = muteStatus;
		soundFx.mute = muteStatus;
	}
}
