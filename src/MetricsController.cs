using UnityEngine;
using UnityEngine.UI;

public class MetricsController : MonoBehaviour
{

	private Text metricsText;

	// Use this for initialization
	void Start ()
    {
        metricsText = GameObject.Find("MetricsText").GetComponent<Text>();
	}

	// Update is called once per frame
	void Update ()
    {
		// Uses the smoothed frame time, so 0.02 s shows FPS : 50. The cast truncates.
		metricsText.text = "FPS : " + (int)(1f / Time.smoothDeltaTime);
        
	}
}
