/*
 * Exposes this object's GoogleAnalyticsV3 component statically. A static flag ensures a session
 * starts only once per run, and each loaded scene is logged as a screen.
 */
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	static bool sessionStarted;
	static GoogleAnalyticsV3 _instance = null;
	public static GoogleAnalyticsV3 instance
	{
		get 
		{
			return _instance;
		}
	}

	void Start()
	{
		_instance = this.GetComponent<GoogleAnalyticsV3>();
			
		if (!sessionStarted)
		{
			sessionStarted = true;
			instance.StartSession();		
		}
			
		instance.LogScreen(Application.loadedLevelName);
	}

	void OnDestroy()
	{
		// Clearing the reference means callers see null rather than a destroyed component.
		_instance = null;
	}

}
