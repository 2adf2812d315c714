/*
 * Keeps one music player alive across scene loads. While music is switched on, it starts a random
 * clip whenever the source stops, so tracks follow one another.
 */
using UnityEngine;

public class Music : MonoBehaviour {
    public AudioClip[] myMusic;

    private static Music instance = null;

	// Use this for initialization
    void Awake()
    {
        // A second copy that arrives with a newly loaded scene destroys itself, leaving the first
        // as the only player.
        if (null == instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
	void Start () {
        if (SoundButton.musicOn)
        {
            playRandomMusic();
		}
	}

	// Update is called once per frame
	void Update () {
        if (SoundButton.musicOn && !this.GetComponent<AudioSource>().isPlaying)
        {
            playRandomMusic();
		}
	}

	private void playRandomMusic()
	{
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Length minus 1.
        AudioUtils.PlayMusic(this.GetComponent<AudioSource>(), myMusic[Random.Range(0, myMusic.Length)]);

	}

    public void musicSwitch(bool check)
    {
        if (check)
        {
            playRandomMusic();
            PersistentMusicPlayer.Resume();
        }
        else
        {
            this.GetComponent<AudioSource>().Stop();
            PersistentMusicPlayer.Pause();
        }
    }
    public static void Stop()
    {
        instance.GetComponent<AudioSource>().Stop();
    }
    public static void DestroyMe()
    {
        Destroy(instance.gameObject);
    }
}
