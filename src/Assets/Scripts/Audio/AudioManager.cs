/*
 * Plays music and sound effects from clips set in the inspector. Awake adds a music AudioSource
 * and an effects AudioSource when they are missing, and LoadData indexes effects and tracks into
 * dictionaries. Music plays through a coroutine that waits the clip length and raises
 * SongFinished, which AudioList subscribes to in order to advance through its tracks. Effects play
 * on the shared fx source or on a caller's source, optionally with a caption. Start registers the
 * manager with GameManager and gathers the scene's other sources for bulk stop, pause and resume.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

#region Auxiliar Classes

[System.Serializable]
public class AudioFx
{
	public AudioClip UnityClip;
	public string Name;
	public ClosedCaptionMessage CCMessage;
	public EffectTypes Type;
	public bool Loop;
}

[System.Serializable]
public class AudioTrack
{
	public bool Loop = false;
	public AudioClip Clip;
	public string Name;
}

/// <summary>
/// PlayList shuffles TrackList, starts at index 0 and subscribes to SongFinished. Each finished
/// song then advances the index until Stop unsubscribes.
/// </summary>
[System.Serializable]
public class AudioList
{
	public AudioTrack[] TrackList;
	public bool ShuffleOnFinish = false;
	
	private int currentIndex;
	private bool playing;
	public bool IsPlaying
	{
		get
		{
			return playing;
		}
	}
	
	public void PlayList()
	{
		if (playing)
		{
			return;
		}
		
		if (!GameManager.Instance.AudioManager)
		{
			return;
		}
		
		currentIndex = 0;
		Utils.Shuffle(ref TrackList);
		
		GameManager.Instance.AudioManager.SongFinished += new GameNotificationDelegate(track_Ended);
	
		GameManager.Instance.AudioManager.PlayMusic(TrackList[currentIndex], true);
		playing = true;
	}
	
	public void Stop()
	{
		if (!playing)
		{
			return;
		}
		
		if (!GameManager.Instance.AudioManager)
		{
			return;
		}
		
		GameManager.Instance.AudioManager.SongFinished -= new GameNotificationDelegate(track_Ended);
		
		playing = false;
	}
	
	protected void track_Ended(object track)
	{
		// The index advances and wraps, so with 3 tracks, 2 becomes 0. It equals the old index
		// only in a one-track list, where a looping track is left to the music source's own
		// looping instead of being restarted.
		int oldIndex = currentIndex++;
		
		currentIndex = currentIndex % TrackList.Length;
		
		if (currentIndex == oldIndex && TrackList[oldIndex].Loop)
		{
			return;
		}
		
		GameManager.Instance.AudioManager.PlayMusic(TrackList[currentIndex], true);
	}
}

#endregion

[ExecuteInEditMode]
public class AudioManager : MonoBehaviour 
{
#region Constants

	/// <summary>
	/// Samples per second. PlayFX multiplies its delay by this because AudioSource.Play takes its
	/// delay in samples, so a delay of 2 gives 88200.
	/// </summary>
	public const ulong OUTPUT_RATE = 44100;
	
#endregion
	
#region Inspector

	/// <summary>
	/// When true, effects are keyed by their EffectTypes name instead of Name. The EffectTypes
	/// overloads look up type.ToString() either way.
	/// </summary>
	public bool IndexEffectsByType = false;
	public bool UseClosedCaptions = false;
	
	public bool GenerateAudioListFromMusics = false;
	
	[SerializeField]
	[HideInInspector]
	private AudioSource musicSource;
	[SerializeField]
	[HideInInspector]
	private AudioSource fxSource;
	
	public AudioFx[] FXs;
	public AudioTrack[] Musics;
	
	// this audio list is generated using the Musics array
	// if the Genereate... option is set in the inspector
	private AudioList generatedList;

#endregion
	
	private List<AudioSource> gameSources = new List<AudioSource>();
	
	private Dictionary<string, AudioFx> effects = new Dictionary<string, AudioFx>();
	private Dictionary<string, AudioTrack> tracks = new Dictionary<string, AudioTrack>();
	
	/// <summary>
	/// Captions stay up for the clip length or this many seconds, whichever is longer: a 1.5 s clip
	/// shows its caption for 4 s.
	/// </summary>
	private float MinCCTime = 4f;
	
	public event GameNotificationDelegate SongFinished;
	
	private ClosedCaptionSystem ccSystem;
	
	void Awake()
	{
		if (!musicSource)
		{
			musicSource = gameObject.AddComponent<AudioSource>();
		}
		
		if (!fxSource)
		{
			fxSource = gameObject.AddComponent<AudioSource>();
		}
		
		if (GenerateAudioListFromMusics && Musics != null)
		{
			generatedList = new AudioList();
			generatedList.TrackList = new AudioTrack[Musics.Length];
			
			// Array.Copy puts the track references into a separate array, so shuffling the
			// generated list reorders it without touching Musics.
			Array.Copy(Musics, generatedList.TrackList, Musics.Length);
		}
		LoadData();
	}
	
	void Start()
	{
		GameManager.Instance.SetAudioManager(this);
		
		gameSources.Clear();
		// Only sources present when Start runs are collected, minus this manager's own two, for
		// StopAllEffects, PauseAllEffects and ResumeAllEffects.
		gameSources.AddRange(FindObjectsOfType(typeof(AudioSource)) as AudioSource[]);
		gameSources.Remove(fxSource);
		gameSources.Remove(musicSource);
		
		setFxVolume(GameManager.Instance.GameConfiguration.FxVolume);
		setMusicVolume(GameManager.Instance.GameConfiguration.MusicVolume);
		
		if (UseClosedCaptions)
		{
			ccSystem = FindObjectOfType(typeof(ClosedCaptionSystem)) as ClosedCaptionSystem;
		}
	}
	
	/// <summary>
	/// Entries without a clip are skipped. Dictionary.Add throws on a repeated key, so each Name
	/// (or each type, when indexed by type) must be unique.
	/// </summary>
	public void LoadData()
	{
		effects.Clear();
		if (FXs != null)
		{
			for (int i = 0; i < FXs.Length; i++)
			{
				if (FXs[i].UnityClip)
				{
					if (IndexEffectsByType)
					{
						effects.Add(FXs[i].Type.ToString(), FXs[i]);
					}
					else
					{
						effects.Add(FXs[i].Name, FXs[i]);
					}
				}
			}
		}
	
		tracks.Clear();
		if (Musics != null)
		{
			for (int i = 0; i < Musics.Length; i++)
			{
				if (Musics[i].Clip)
				{
					tracks.Add(Musics[i].Name, Musics[i]);
				}
			}
		}
	}
	
	private void playTrack(AudioTrack clip)
	{
		musicSource.clip = clip.Clip;
		musicSource.loop = clip.Loop;
	
		// Started by name so that StopCurrentTrack and StopAllMusic can cancel it with
		// StopCoroutine(string).
		StartCoroutine("playTrackCoroutine");
	}
	
	IEnumerator playTrackCoroutine()
	{
		musicSource.Play();
	
		// SongFinished fires once after one clip length, even for a looping clip. A stopped
		// track's coroutine is cancelled first so that it does not fire.
		yield return new WaitForSeconds(musicSource.clip.length);
		
		notifyTrackFinished();
	}
	
	public void PlayMusic(string name, bool stopCurrent)
	{
		AudioTrack track;
		
		bool found = tracks.TryGetValue(name, out track);
		
		if (found)
		{
			if (stopCurrent)
			{
				StopCurrentTrack();
				
				playTrack(track);
			}
			else
			{
				if (!musicSource.isPlaying)
				{
					playTrack(track);
				}
			}
		}
	}
	
	public void PlayMusic(AudioTrack track, bool stopCurrent)
	{
		if (stopCurrent)
		{
			StopCurrentTrack();
			
			Debug.Log("Playing track: " + track.Name);
			playTrack(track);
		}
		else
		{
			if (!musicSource.isPlaying)
			{
				playTrack(track);
			}
		}
	}
	
	private AudioList currentPlayingList;
	
	/// <summary>
	/// StopAllMusic stops the previous list, which unsubscribes it, only while music is playing;
	/// then the new list starts and subscribes itself.
	/// </summary>
	public void PlayAudioList(AudioList list)
	{
		StopAllMusic();
		
		currentPlayingList = list;
		
		currentPlayingList.PlayList();
	}
	
	public void PlayGeneratedAudioList()
	{
		if (generatedList != null)
		{
			PlayAudioList(generatedList);
		}
	}
	
	private void notifyTrackFinished()
	{
		if (SongFinished != null)
		{
			SongFinished(musicSource.clip);
		}
	}
	
	public AudioFx GetFx(string name)
	{
		AudioFx fx;
		
		effects.TryGetValue(name, out fx);
		
		return fx;
	}
	
	public AudioFx GetFx(EffectTypes type)
	{
		return GetFx(type.ToString());
	}
	
	public void PlayFX(string name, AudioSource source, ulong delay)
	{
		AudioFx fx;
		
		bool found = effects.TryGetValue(name, out fx);
		
		if (found)
		{
			if (source)
			{
				if (source.isPlaying)
				{
					source.Stop();
				}
				
				source.clip = fx.UnityClip;
				source.loop = fx.Loop;
				// The caller's source takes the effects volume so that every effect follows the fx
				// volume setting. The caption still shows when source is null.
				source.volume = fxSource.volume;
				source.Play(delay*OUTPUT_RATE);
			}
			
			if (ccSystem)
			{
				ccSystem.ShowCCMessage(fx.CCMessage, Mathf.Max(fx.UnityClip.length, MinCCTime));
			}
		}
	}
	
	public void PlayFX(string name)
	{
		AudioFx fx;
		
		bool found = effects.TryGetValue(name, out fx);
		
		if (found)
		{
			// Uses the shared fxSource and shows no caption; PlayOneShot lets effects overlap.
			fxSource.PlayOneShot(fx.UnityClip);
		} 
	}
	
	public void PlayFX(EffectTypes type)
	{
		PlayFX(type.ToString());
	}
	
	public void PlayFX(string name, AudioSource source)
	{
		PlayFX(name, source, 0);
	}
	
	public void PlayFX(EffectTypes type, AudioSource source, ulong delay)
	{
		PlayFX(type.ToString(), source, delay);
	}
	
	public void PlayFX(EffectTypes type, AudioSource source)
	{
		PlayFX(type, source, 0);
	}
	
	public void PlayOneShotFX(string name, AudioSource source)
	{
		AudioFx fx;
		
		bool found = effects.TryGetValue(name, out fx);
		
		if (found)
		{
			if (source)
			{
				if (source.isPlaying)
				{
					source.Stop();
				}
				
				source.volume = fxSource.volume;
				// Unlike PlayFX, the source's own clip and loop flag are left as they were.
				source.PlayOneShot(fx.UnityClip);
			}
			
			if (ccSystem)
			{
				ccSystem.ShowCCMessage(fx.CCMessage, Mathf.Max(fx.UnityClip.length, MinCCTime));
			}
		}
	}
	
	public void PlayOneShotFX(EffectTypes type, AudioSource source)
	{
		PlayOneShotFX(type.ToString(), source);
	}
	
	public void StopCurrentEffect()
	{
		fxSource.Stop();
	}
	
	public void StopAllEffects()
	{
		for (int i = 0; i < gameSources.Count; i++)
		{
			gameSources[i].Stop();
		}
	}
	
	public void PauseAllEffects()
	{
		for (int i = 0; i < gameSources.Count; i++)
		{
			gameSources[i].Pause();
		}
	}
	
	public void ResumeAllEffects()
	{
		for (int i = 0; i < gameSources.Count; i++)
		{
			gameSources[i].Play();
		}
	}
	
	public void PauseCurrentEffect()
	{
		fxSource.Pause();
	}
	
	public void ResumeCurrentEffect()
	{
		fxSource.Play();
	}
	
	public void StopCurrentTrack()
	{
		if (musicSource.isPlaying)
		{
			StopCoroutine("playTrackCoroutine");
		}
		
		musicSource.Stop();
	}
	
	public void StopAllMusic()
	{
		if (musicSource.isPlaying)
		{
			if (currentPlayingList != null && currentPlayingList.IsPlaying)
			{
				currentPlayingList.Stop();
			}
			
			StopCoroutine("playTrackCoroutine");
		}
		
		musicSource.Stop();
	}
	
	public void setFxVolume(float fxVolume)
	{
		fxSource.volume = fxVolume;
	}
	
	public void setMusicVolume(float musicVolume)
	{
		musicSource.volume = musicVolume;
	}
}
