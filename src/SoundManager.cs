/*
 * Holds the effects and music audio sources behind the static instance that other scripts call.
 * Music plays a random clip and reschedules itself after that clip's length. The sound on/off
 * state is the PlayerPrefs string "sound", which Update here and ToggleSound read every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundConstants
{
    public const string soundOn = "on";
    public const string soundOff = "off";
}

public class SoundManager : MonoBehaviour
{

    public static SoundManager instance = null;
    public AudioSource efxSource;
    public AudioSource musicSource;
    public AudioClip[] musicClips;

    /// <summary>
    /// The first instance is kept, and any later one destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        PlayNextSong();
    }

    void Update()
    {
        // A missing "sound" key reads as "on".
        if (PlayerPrefs.GetString("sound", SoundConstants.soundOn) == SoundConstants.soundOff)
        {
            musicSource.mute = true;
            efxSource.mute = true;
        }
        else
        {
            musicSource.mute = false;
            efxSource.mute = false;
        }
    }

    /// <summary>
    /// All effects share one source and one clip slot, so a new effect cuts off any effect still
    /// playing.
    /// </summary>
    public void PlaySingle(AudioClip clip)
    {
        efxSource.clip = clip;
        efxSource.Play();
    }

    void PlayNextSong()
    {
        musicSource.clip = musicClips[UnityEngine.Random.Range(0, musicClips.Length)];
        if (musicSource.mute == false)
        {
            musicSource.Play();
        }
        // Invoke follows Time.timeScale, so while Manager pauses the game at scale 0, the
        // next-song timer holds along with the paused music.
        Invoke("PlayNextSong", musicSource.clip.length);
    }

    /// <summary>
    /// Only flips the stored string; Update applies the mute on the next frame.
    /// </summary>
    public void Mute()
    {
        if (PlayerPrefs.GetString("sound", SoundConstants.soundOn) == SoundConstants.soundOff)
        {
            PlayerPrefs.SetString("sound", SoundConstants.soundOn);
        }
        else
        {
            PlayerPrefs.SetString("sound", SoundConstants.soundOff);
        }
    }
}
