using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets its audio sources to the volumes the player chose, which are kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
	const string SFX_VOLUME_KEY = "SFXVolume";
	const string MUSIC_VOLUME_KEY = "MusicVolume";

	[SerializeField, Tooltip("Audio sources playing sound effects")]
	List<AudioSource> m_SFXSources = new List<AudioSource>();

	[SerializeField, Tooltip("Audio sources playing music")]
	List<AudioSource> m_MusicSources = new List<AudioSource>();

	public float SFXVolume
	{
		get { return PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1f); }
		set
		{
			PlayerPrefs.SetFloat(SFX_VOLUME_KEY, value);
			PlayerPrefs.Save();
			ApplyVolumes(value, MusicVolume);
		}
	}

	public float MusicVolume
	{
		get { return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f); }
		set
		{
			PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
			PlayerPrefs.Save();
			ApplyVolumes(SFXVolume, value);
		}
	}

	protected override void Awake()
	{
		base.Awake();
		ApplyVolumes(SFXVolume, MusicVolume);
	}

	/// <summary>
	/// The Rate Us prompt is heard at full volume, even when the player turned the sound off.
	/// </summary>
	public void ReenableSoundForRateUs()
	{
		ApplyVolumes(1f, 1f);
	}

	/// <summary>
	/// Puts the player's volumes back once the prompt is answered.
	/// </summary>
	public void RedisableSoundAfterRateUs()
	{
		ApplyVolumes(SFXVolume, MusicVolume);
	}

	void ApplyVolumes(float sfxVolume, float musicVolume)
	{
		foreach (AudioSource source in m_SFXSources)
		{
			source.volume = sfxVolume;
		}
		foreach (AudioSource source in m_MusicSources)
		{
			source.volume = musicVolume;
		}
	}
}
