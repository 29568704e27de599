/*
 * Central audio component. It plays positional collision and effect sounds with distance falloff
 * and rate limits. It runs background music on the required AudioSource, either looping one track
 * or chaining a non-looping progression through coroutines. Initialize must be called before use:
 * it loads music on/off and both volumes from PlayerPrefsExt, pushes the volumes to the two
 * AudioMixers, subscribes to preference and player-level changes, and may start music. Volumes are
 * kept as 0..1 values and converted to decibels through volumeReduceCurve.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour 
{
	// Sound Effects Properties
	//------------------------------
	[System.Serializable]
	public class MaterialSound
	{
		public PhysicMaterial material;
		public AudioClip[] sounds;
	}
	
	/// <summary>
	/// Music mixer range in dB: volume 1 maps to 0 dB and volume 0 to -70 dB.
	/// </summary>
	const float MusicVolumeSpan = 70.0f;
	
	const float SFXVolumeSpan = 80.0f;
	
	//------------------------------
	public MaterialSound[] soundBinding;
	
	public AudioClip[] defaultCollisionSounds;
	
	/// <summary>
	/// Counts GenerateSound calls that passed the distance check in the current frame. Update
	/// resets it to 0.
	/// </summary>
	int soundsThisFrame;
	
	bool isMusicOn;
	
	//------------------------------
	public float musicVolume { get; private set; }
	
	public float sfxVolume { get; private set; }
		
	// Music Properties
	//------------------------------
	[System.Serializable]
	public class SoundClipBinding
	{
		public SoundClipTypes type;
		
		public AudioClip[] audioClips;
	}
	
	public enum SoundClipTypes 
	{
		CrashSounds = 0,
		CoinPickups = 1,
		Explosions = 2,
		Button = 3,
		CopChatter = 4,
		WaterSplash = 5
	}
		
	public AudioClip[] musicClips;
	
	public bool musicAutoPlay;
	
	//------------------------------
	private AudioClip[] musicTrackProgression;
	
	private int currentMusicProgression;
	
	private int currentMusicTrack;
			
	//------------------------------
	private float lastSoundTime;
	public bool muteMusic = false;

	public float minSoundTimeout = 0.1f;

    public bool randomMusic = true;
	
	// Components
	//------------------------------
	private AudioSource audioRef;
	
	/// <summary>
	/// Cached on first use; RequireComponent ensures the object has an AudioSource.
	/// </summary>
	private AudioSource audioComp { get { if (audioRef == null) audioRef = GetComponent<AudioSource>(); return audioRef; } }
	
	public AudioMixer musicMixer, sfxMixer;

	public AudioMixerGroup defaultSfxGroup;
	
	// Music Progression
	public bool shuffleTracks = false;
	
	public AnimationCurve volumeReduceCurve = AnimationCurve.EaseInOut (0.0f, 0.0f, 1.0f, 1.0f);

    public AudioListenerFollower audioFollower;

    public AudioClip levelupSound;
	
	//------------------------------
	public void Initialize()
	{
		// Load prefs
		isMusicOn = PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.Music, true);
		// Load volume settings
		musicVolume = PlayerPrefsExt.GetFloat(PlayerPrefsExt.PrefKeys.MusicVol, 0.8f);
		sfxVolume = PlayerPrefsExt.GetFloat(PlayerPrefsExt.PrefKeys.SfxVol, 1.0f);
		// Update Audio Mixer
		AdjustMusicVolume(musicVolume);
		// The Adjust methods also write the values back to prefs, so the defaults get saved on
		// first run.
		AdjustSfxVolume(sfxVolume);

		// muteMusic turns music off for this session without changing the saved preference.
		if(muteMusic)
			isMusicOn =  false;
			
		// Bind events
		PlayerPrefsExt.onPrefChanged += HandleonPrefChanged;
		
		UpdateMusicState();
		
		// Start music if auto play is enabled
		if (musicAutoPlay) this.PlayMusic();

        GameRoot.Players.onPlayerLevelChanged += HandleonPlayerLevelChanged;
	}

    void HandleonPlayerLevelChanged ()
    {
        if (levelupSound != null)
        {
            // Played as a one-shot on the music AudioSource, so it overlaps the current track
            // rather than replacing it.
            GetComponent<AudioSource>().PlayOneShot(levelupSound);
        }
    }
	
	//------------------------------
	void HandleonPrefChanged (PlayerPrefsExt.PrefKeys key, string newValue)
	{
		if (key == PlayerPrefsExt.PrefKeys.Music)
		{
			// The value arrives as text and goes through bool.Parse, which throws on anything
			// other than true or false in any case.
			isMusicOn = bool.Parse(newValue);
			UpdateMusicState();
		}
	}
	
	//------------------------------
	void Update()
	{
		this.soundsThisFrame = 0;
	}
	
	//------------------------------
	void UpdateMusicState()
	{
		// Only ever stops music. Turning music back on does not resume playback; a later PlayMusic
		// call is needed.
		if (!isMusicOn) this.StopMusic();
	}
	
	//------------------------------
	void OnLevelWasLoaded (int level)
	{
		UpdateMusicState();
	}
	
	// Sound Effects
	//------------------------------	
	public AudioClip GetSoundForMaterial(PhysicMaterial material)
	{
		if (material == null) return GetDefaultCollisionSound();
		
		foreach (MaterialSound entry in soundBinding)
		{
			// Matches by substring of the material name, not by reference. The first binding that
			// has clips wins; otherwise the default set is used.
			if (material.name.Contains(entry.material.name) && entry.sounds.Length > 0)
			{
				return entry.sounds[Random.Range(0, entry.sounds.Length)];
			}
		}
		
		return GetDefaultCollisionSound();
	}
	
	//------------------------------
	private AudioClip GetDefaultCollisionSound()
	{
		// Returns null when no default clips are set. GenerateSound treats null as nothing to
		// play.
		if (this.defaultCollisionSounds.Length == 0) return null;
		return this.defaultCollisionSounds[Random.Range(0, this.defaultCollisionSounds.Length)];
	}
	
	//------------------------------
	public void GenerateSound (AudioClip clip, Vector3 contactPoint, bool force = false)
	{
        if(GameRoot.Player == null) return;

		// distance to the player
		float distanceSq = (GameRoot.Player.position - contactPoint).sqrMagnitude;
		
		// Has sound been close enough to the player to be heard.
		if (distanceSq > Config.MaxSoundDistanceSq) return;
			
		// At most Config.MaxSoundsPerFrame sounds a frame
		if (soundsThisFrame >= Config.MaxSoundsPerFrame) return;
			
		if (clip == null) clip = this.GetDefaultCollisionSound();
		if (clip == null) return;
			
		// The timeout is shared by all sounds: after one plays, others within minSoundTimeout (0.1
		// s by default) are skipped unless force is set. force does not bypass the distance or
		// per-frame limits.
		if (force || Time.time > this.lastSoundTime + minSoundTimeout)
		{
			// Volume falls off linearly with squared distance. With MaxSoundDistanceSq 100 and
			// distanceSq 25, volume is 0.75 times sfxVolume.
			AudioSource.PlayClipAtPoint(clip, contactPoint, ((Config.MaxSoundDistanceSq - distanceSq) / Config.MaxSoundDistanceSq) * sfxVolume);
			lastSoundTime = Time.time;
        }

		// Counted even when the timeout skipped playback, so throttled calls still use up the
		// per-frame budget.
		soundsThisFrame++;
	}
	
	//------------------------------
	public void GenerateSoundForCollider (Collider collider, Vector3 contactPoint, bool force = false)
	{
		AudioClip clip = null;
		
		if (collider.sharedMaterial != null)
		{
			clip = GetSoundForMaterial(collider.sharedMaterial);
		}
		
		GenerateSound(clip, contactPoint, force);
	}
	
	//------------------------------
	public void SwitchMusicState()
	{
		// Only flips and saves the flag; playback is neither stopped nor started here.
		isMusicOn = !isMusicOn;
		PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.Music, isMusicOn);
	}
	
	public bool isMusicEnabled { get { return this.isMusicOn; } }
	
	
	// Music Player
	//------------------------------		
	public void PlayMusic()
	{
		// StopMusic clears the clip, so PlayMusicTrack's same-clip check cannot skip here.
		// StopMusic also ends any running progression.
		StopMusic();
		
		if (musicClips.Length == 0 || !isMusicOn) return;
		
		AudioClip track = musicClips[this.currentMusicTrack];

		// update track idx
		this.currentMusicTrack ++;
		// Plays the stored index and then advances with wrap-around. With 3 clips, repeated calls
		// play 0, 1, 2, 0.
		if (this.currentMusicTrack >= this.musicClips.Length) this.currentMusicTrack = 0;

		PlayMusicTrack(track);
	}
	
	//------------------------------		
	public void PlayMusic(int trackIndex)
	{
		StopMusic();
		
		if (musicClips.Length == 0 || !isMusicOn) return;
		
		// Indices at or past the end are logged and ignored. The stored index becomes this one, so
		// the next PlayMusic() replays the same track.
		if (trackIndex >= musicClips.Length)
		{
			Debug.LogWarning("SoundManager > track with index " + trackIndex + " not found");
			return;
		}
		
		AudioClip track = musicClips[trackIndex];
		currentMusicTrack = trackIndex;
		PlayMusicTrack(track);
	}

	//------------------------------		
	public void PlayMusicTrack(AudioClip track)
	{
		// Returns without restarting when this clip is already assigned, so passing the playing
		// track leaves it running.
		if (audioComp.clip == track) return;
		
		audioComp.Stop();
		audioComp.clip = track;
		audioComp.loop = true;
		audioComp.Play();
	}

    public void Play2DSound(AudioClip clip, bool force = true)
    {
        // Uses audioFollower when one is assigned. Otherwise a temporary source plays the clip at
        // the world origin at sfxVolume.
        if (audioFollower != null)
        {
            audioFollower.Play2DSound(clip);
        }
        else
        {
            AudioSource.PlayClipAtPoint(clip, Vector3.zero, sfxVolume);
        }
    }

    public void Play2DSound(SoundClipTypes type)
    {
        // May pass null when the type has no binding or its binding has no clips.
        Play2DSound(this.GetRandomClipByType(type));
    }


    //------------------------------		
	public void StopMusic()
	{
		audioComp.Stop();
		audioComp.clip = null;
        StopAllCoroutines();
	}


	//------------------------------		
	public void PlayMusicProgression(params AudioClip[] clips)
	{
		// The current looping track is not stopped here; the first progression step stops it after
		// a zero-second wait.
		if (clips.Length == 0 || !isMusicOn) return;
		
		musicTrackProgression = clips;
		currentMusicProgression = 0;
		
		// Stops an earlier progression chain so that two chains do not keep switching tracks.
		StopAllCoroutines();
		StartCoroutine(PlayNextTrackInProgression(0.0f));
	}
	
	//------------------------------		
	public void PlayMusicProgression(params int[] trackIdxs)
	{
		AudioClip[] clips = new AudioClip[trackIdxs.Length];
		for (int i = 0; i < trackIdxs.Length; i++)
		{
			// Indices refer to musicClips; an out-of-range index throws.
			clips[i] = musicClips[trackIdxs[i]];
		}
		
		PlayMusicProgression(clips);
	}
	
	//------------------------------
	private IEnumerator PlayNextTrackInProgression(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// cycle
		if (currentMusicProgression == musicTrackProgression.Length)
		{
			currentMusicProgression = 0;
		}
		
		AudioClip track = musicTrackProgression[currentMusicProgression];
		
		// Shuffle draws until the index differs from the stored one, so no track plays twice in a
		// row. A single-clip progression skips this, since the draw could never differ.
		if (shuffleTracks && musicTrackProgression.Length > 1)
		{
			int randomIdx = currentMusicProgression;
			while (randomIdx == currentMusicProgression)
			{
				randomIdx = Random.Range(0, musicTrackProgression.Length);
			}
			
			track = musicTrackProgression[randomIdx];
			currentMusicProgression = randomIdx;
		}
		else
		{
			currentMusicProgression ++;
		}
		
		audioComp.Stop();
		audioComp.loop = false;
		audioComp.clip = track;
		audioComp.Play();
		
		// Each step schedules the next after the clip's length, with loop off so the clip ends as
		// the next one starts. StopMusic or a new progression ends the chain through
		// StopAllCoroutines.
		StartCoroutine(PlayNextTrackInProgression(track.length));
	}
	
	//------------------------------		
	public void AdjustMusicVolume(float value)
	{
		musicVolume = value;
		// Converts 0..1 to dB as curve value times span minus span. For example, 0.5 on the
		// default ease curve gives 0.5×70−70 = −35 dB. The mixer must expose a MasterVolume
		// parameter.
		musicMixer.SetFloat("MasterVolume", volumeReduceCurve.Evaluate(musicVolume) * MusicVolumeSpan - MusicVolumeSpan);
		
		PlayerPrefsExt.SetFloat(PlayerPrefsExt.PrefKeys.MusicVol, value);
	}

	//------------------------------		
	public void AdjustSfxVolume(float value)
	{
		sfxVolume = value;
		// Same mapping with an 80 dB span: 0 gives −80 dB and 1 gives 0 dB.
		sfxMixer.SetFloat("MasterVolume", volumeReduceCurve.Evaluate(sfxVolume) * SFXVolumeSpan - SFXVolumeSpan);
		
		PlayerPrefsExt.SetFloat(PlayerPrefsExt.PrefKeys.SfxVol, value);
	}

    public AudioClip[] GetClipsByType(SoundClipTypes clipType)
    {
        // Returns the clip array of the first binding for the type, or null when the type has no
        // binding.
        var clipBinding = System.Array.Find(soundClipBindings, (match) => { return match.type == clipType; });

        if (clipBinding != null)
        {
            return clipBinding.audioClips;
        }

        return null;
    }

    public AudioClip GetRandomClipByType(SoundClipTypes clipType)
    {
        var clipBinding = System.Array.Find(soundClipBindings, (match) => { return match.type == clipType; });

        if (clipBinding != null)
        {
            if(clipBinding.audioClips.Length == 0)
                return null;
            else
                return clipBinding.audioClips[Random.Range(0, clipBinding.audioClips.Length)];
        }

        return null;
    }

    public SoundClipBinding[] soundClipBindings;
}
