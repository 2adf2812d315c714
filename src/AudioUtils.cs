/*
 * Gates one-shot playback on the static switches in SoundButton. Effects check soundOn and music
 * checks musicOn, and nothing plays while the relevant switch is false.
 */
using UnityEngine;

public static class AudioUtils {

    public static void PlaySound(AudioSource audioSource, AudioClip audioClip)
    {
        PlaySound(audioSource, audioClip, 1f);
    }

    /// <summary>
    /// PlayOneShot lets clips overlap on the same source instead of replacing its assigned clip.
    /// </summary>
    public static void PlaySound(AudioSource audioSource, AudioClip audioClip, float volumeScale)
    {
        if (SoundButton.soundOn)
        {
            audioSource.PlayOneShot(audioClip, volumeScale);
        }
    }

    public static void PlayMusic(AudioSource audioSource, AudioClip audioClip)
    {
        PlayMusic(audioSource, audioClip, 1f);
    }

    public static void PlayMusic(AudioSource audioSource, AudioClip audioClip, float volumeScale)
    {
        if (SoundButton.musicOn)
        {
            audioSource.PlayOneShot(audioClip, volumeScale);
        }
    }
}
