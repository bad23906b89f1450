/*
 * Waits a random delay of up to 16 seconds, then fires the animator's move trigger once and
 * disables itself.
 */
using UnityEngine;

public class CloudController : MonoBehaviour 
{
	private float movingDelay = 16;
	
	void Start ()
	{
		movingDelay = Random.Range(0, movingDelay);
	}

	void Update () 
	{
		movingDelay -= Time.deltaTime;
		if (movingDelay <= 0)
		{
			this.GetComponent<Animator>().SetTrigger("move");
			this.enabled = false;
		}
	}
}
