// Stand-in for the analytics service (the GoogleAnalyticsV3 plug-in): each call prints one line.
using UnityEngine;

/// <summary>
/// Unlike the plug-in, nothing is sent; each call only prints.
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void StartSession() { Debug.Log("[analytics] session started"); }
    public void LogScreen(string title) { Debug.Log("[analytics] screen " + title); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("[analytics] event " + eventCategory + " | " + eventAction + " | " + eventLabel + " | " + value);
    }
}

public class Field
{
    readonly string parameter;
    public Field(string parameter) { this.parameter = parameter; }
    public override string ToString() { return parameter; }
}
