/*
 * Sharing plays the click sound, logs an analytics event with the current scene name, and asks the
 * current Android activity, through its shareText method, to share a localized message followed by
 * Utils.GOOGLE_PLAY_URL.
 */
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Class for share button behaviour
/// </summary>
public class ShareController : MonoBehaviour
{
    /// <summary>
    /// Share game
    /// </summary>
    public void shareGame()
    {
        GameObject.Find("EventSystem").GetComponent<AudioManager>().playAudioButtonClicked();
        shareGameAndroid();
    }

    /// <summary>
    /// Share game on android
    /// </summary>
    private void shareGameAndroid()
    {
        GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics").GetComponent<GoogleAnalyticsV3>();
        googleAnalytics.LogEvent("Share (New)", Application.loadedLevelName, string.Empty, 0);

        LanguageManager languageManager = LanguageManager.Instance;
        string text = languageManager.GetTextValue("level_share"); 

        // AndroidJavaClass works only in an Android player, so this path fails on other platforms.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        jo.Call("shareText", "Jelly Bang", text + Utils.GOOGLE_PLAY_URL);
    }
}
