/*
 * Keeps the last AudioManager to wake in a static field so static calls reach its sources; every
 * static call checks it for null, but setMusic and setSFX store and save the choice even without
 * one. Start applies the stored music choice. playSFX maps BUTTON_PRESS and CLEAR_FIELD to their
 * clips and any other value to starClip; disabling effects stops any still playing, while enabling
 * only lets later ones play.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects, on the ScriptContainer. The player's choices are stored; effects and
/// the won jingle play only while enabled.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public enum SoundEffects
	{
		BUTTON_PRESS,
		CLEAR_FIELD,
		STAR
	}

	public AudioSource musicSource;
	public AudioSource sfxSource;
	public AudioClip buttonPressClip;
	public AudioClip clearFieldClip;
	public AudioClip starClip;
	public AudioClip wonClip;

	private static AudioManager instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		setMusic(StorageManager.isMusicEnabled());
	}

	public static void playSFX(SoundEffects effect)
	{
		if (instance == null || !StorageManager.isSFXEnabled())
		{
			return;
		}
		AudioClip clip = effect == SoundEffects.BUTTON_PRESS ? instance.buttonPressClip
			: effect == SoundEffects.CLEAR_FIELD ? instance.clearFieldClip : instance.starClip;
		instance.sfxSource.PlayOneShot(clip);
	}

	public static void playWonMusic()
	{
		if (instance != null && StorageManager.isSFXEnabled())
		{
			instance.sfxSource.PlayOneShot(instance.wonClip);
		}
	}

	public static void setMusic(bool enabled)
	{
		StorageManager.setMusicEnabled(enabled);
		StorageManager.save();
		if (instance == null)
		{
			return;
		}
		if (enabled)
		{
			instance.musicSource.Play();
		}
		else
		{
			instance.musicSource.Stop();
		}
	}

	public static void setSFX(bool enabled)
	{
		StorageManager.setSFXEnabled(enabled);
		StorageManager.save();
		if (!enabled && instance != null)
		{
			instance.sfxSource.Stop();
		}
	}
}
