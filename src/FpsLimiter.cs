using UnityEngine;

public class FpsLimiter : MonoBehaviour
{
    // Static fields

    public const int fps = 30;

    // Constructors

    public FpsLimiter()
    {
    }

    // Methods

    private void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so disable it first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = fps;
    }
}
