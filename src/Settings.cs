/*
 * Holds the grid step used by the moving code, reached through a static accessor that finds the
 * object tagged "GM" until Start records this instance.
 */
using UnityEngine;

/// <summary>
/// Common setting for all scripts
/// </summary>
public class Settings : MonoBehaviour
{
    private static Settings _instance = null;
    public static Settings instance
    { 
        get {
            if (_instance == null)
            {
                _instance = GameObject.FindGameObjectWithTag("GM").GetComponent<Settings> ();
            }
            return _instance;
        }
    }

    public float moveDistance;

    void Start()
    {
        _instance = this;
    }

    void Update()
    {
    }
}
