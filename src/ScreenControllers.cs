/*
 * Loads scenes by name, either on request with a button click sound or, when Escape is pressed,
 * the configured back scene, polled every frame; an empty backScreenName turns the back key off.
 */
using UnityEngine;

public class ScreenControllers : MonoBehaviour
{
    public string backScreenName;

    void Start()
    {
    }

    void Update()
    {
        onBackPressed();
    }

    public void loadScreenByName(string screenName)
    {
        GameObject.Find("EventSystem").GetComponent<AudioManager>().playAudioButtonClicked();
        Application.LoadLevel(screenName);
    }

    /// <summary>
    /// Behaviour on back button pressed
    /// </summary>
    public void onBackPressed()
    {
        if (Input.GetKeyDown(KeyCode.Escape) 
            && !string.IsNullOrEmpty(this.backScreenName))
        {
            Application.LoadLevel(this.backScreenName);
        }
    }
}
