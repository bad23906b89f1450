/*
 * Caps the game's frame rate at 30 once the component awakes.
 */
using UnityEngine;

public class FpsLimiter : MonoBehaviour
{
    public const int fps = 30;

    private void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so disable it first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = fps;
    }
}
