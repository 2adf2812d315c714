/*
 * Keeps one music player alive across scene loads through a static instance. A newcomer with the
 * same clip as the survivor destroys itself; one with a different clip destroys the survivor and
 * takes over. Pause and Resume act on whichever player currently holds instance.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PersistentMusicPlayer : CheckedMonoBehaviour
{

	private static PersistentMusicPlayer instance = null;
	protected override void OnAwake()
	{
		if (IsAnotherPersistentPlayerAlive() && !IsOtherPlayerPlayingDifferentMusic())
		{
			Destroy(gameObject);
		}
		else if (IsAnotherPersistentPlayerAlive() && IsOtherPlayerPlayingDifferentMusic())
		{
			DestroyPersistentPlayer();
		}


		// DestroyPersistentPlayer nulls instance, so only the first player or a newcomer that
		// replaced the survivor gets here.
		if (!IsAnotherPersistentPlayerAlive())
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			if (MyAudioSettings.IsMusicOn)
			{
				GetComponent<AudioSource>().Play();
			}
			else
			{
				Pause();
			}
		}
	}

	private bool IsAnotherPersistentPlayerAlive()
	{
		return instance != null && instance != this;
	}

	private bool IsOtherPlayerPlayingDifferentMusic()
	{
		return GetComponent<AudioSource>().clip != instance.GetComponent<AudioSource>().clip;
	}

	public static void DestroyPersistentPlayer()
	{
		if (null != instance)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}

	public static void Pause()
	{
		if (null != instance)
		{
			instance.GetComponent<AudioSource>().Pause();
		}
	}

	public static void Resume()
	{
		if (null != instance)
		{
			instance.GetComponent<AudioSource>().Play();
		}
	}
}
