/*
 * Plays the buttonClick clip through an AudioSource obtained from SoundController, created at
 * Start or, if still missing, on first play.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public AudioClip buttonClick;

    private AudioSource buttonClickSourse;
   
    // Use this for initialization
    void Start () {
        buttonClickSourse = SoundController.instance.addAudio(gameObject, buttonClick, false, false);
    }
    
    public void playAudioButtonClicked()
    {
        // Covers a call that arrives before Start has run.
        if (buttonClickSourse == null)
        {
            buttonClickSourse = SoundController.instance.addAudio(gameObject, buttonClick, false, false);
        }
        
            buttonClickSourse.Play();
       
    }
}
