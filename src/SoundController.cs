/*
 * Keeps a sound on/off flag in PlayerPrefs and applies it by setting volume 1 or 0 on every
 * AudioSource in the scene; Start reapplies the saved flag, and addAudio gives new sources the
 * saved volume.
 */
using UnityEngine;

/// <summary>
/// Turn on and off sounds in game
/// </summary>
public class SoundController : MonoBehaviour
{
    Field soundGaField = new Field("sound");

    /// <summary>
    /// Searches the scene on every access instead of caching, and gives null if no SoundController
    /// exists.
    /// </summary>
    public static SoundController instance
    {
        get {
            return FindObjectOfType<SoundController>();
        }
    }

    void Start()
    {
        if (soundOn) {
            this.turnOnSound();
        } else {
            this.turnOffSound();
        }
    }

    public void toggleSound()
    {
        if (this.soundOn)
        {
            this.turnOffSound();
        }
        else
        {
            this.turnOnSound();
        }

    }

    public void turnOnSound()
    {
        PlayerPrefs.SetInt(ApplicationConst.KEY_ON_SOUND, 1);
        // Only sources that exist now are changed; sources added later get the volume through
        // addAudio.
        AudioSource[] audios = FindObjectsOfType<AudioSource>();
        foreach (AudioSource audio in audios)
        {
            audio.volume = 1.0f;
        }
    }

    public void turnOffSound()
    {
        PlayerPrefs.SetInt(ApplicationConst.KEY_ON_SOUND, 0);
        AudioSource[] audios = FindObjectsOfType<AudioSource>();
        foreach (AudioSource audio in audios)
        {
            audio.volume = 0.0f;
        }
    }

    public bool soundOn
    {
        // A missing key counts as 1, so sound is on by default.
        get { return PlayerPrefs.GetInt(ApplicationConst.KEY_ON_SOUND, 1) == 1; }
    }

    public AudioSource addAudio(GameObject gameObject, AudioClip clip, bool loop, bool playAwake)
    {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        // The stored 1 or 0 is used directly as the volume.
        newAudio.volume = PlayerPrefs.GetInt(ApplicationConst.KEY_ON_SOUND, 1);
        return newAudio;
    }

}
