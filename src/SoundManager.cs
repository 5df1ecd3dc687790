/*
 * Plays the scene's sound effects and background music by name, as the player's settings allow,
 * and follows the settings as they are toggled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	[SerializeField]
	private AudioSource soundSource;

	[SerializeField]
	private AudioSource musicSource;

	[SerializeField]
	private List<AudioClip> soundClips;

	[SerializeField]
	private List<AudioClip> musicClips;

	private void OnEnable()
	{
		EventManager.GetInstance().OnSoundToggle += OnSoundToggle;
		EventManager.GetInstance().OnMusicToggle += OnMusicToggle;
	}

	private void OnDisable()
	{
		EventManager.GetInstance().OnSoundToggle -= OnSoundToggle;
		EventManager.GetInstance().OnMusicToggle -= OnMusicToggle;
	}

	private IEnumerator Start()
	{
		// The menu loads the player's settings in its own Start, so the scene's music, which its
		// music source holds, waits a frame for them.
		yield return null;
		PlayBackgroundMusic(musicSource.clip);
	}

	private void OnSoundToggle(bool _isOn)
	{
		soundSource.mute = !_isOn;
	}

	private void OnMusicToggle(bool _isOn)
	{
		musicSource.mute = !_isOn;
	}

	public AudioClip GetAudioClipByName(string _name)
	{
		return soundClips.Find(clip => clip.name == _name);
	}

	public AudioClip GetBGMusicClipByName(string _name)
	{
		return musicClips.Find(clip => clip.name == _name);
	}

	public void PlaySound(AudioClip _clip, float _volume)
	{
		if (!PlayerData.GetInstance().IsSoundOn)
			return;
		soundSource.PlayOneShot(_clip, _volume);
	}

	/// <summary>A looping source on the object, such as a missile's engine.</summary>
	public void PlaySoundOnObject(AudioClip _clip, float _volume, GameObject _object)
	{
		AudioSource source = _object.AddComponent<AudioSource>();
		source.clip = _clip;
		source.volume = _volume;
		source.loop = true;
		source.mute = !PlayerData.GetInstance().IsSoundOn;
		source.Play();
	}

	public void PlayBackgroundMusic(AudioClip _clip)
	{
		musicSource.clip = _clip;
		musicSource.loop = true;
		musicSource.mute = !PlayerData.GetInstance().IsMusicOn;
		musicSource.Play();
	}
}
