/*
 * Plays one of three animator triggers, chosen at random, at intervals of triggerTimeOut plus or
 * minus triggerTimeOutRange, which is 2 to 6 seconds with the defaults.
 */
using UnityEngine;

public class EyeController : MonoBehaviour
{

    string[] triggrs = { "moveLeft", "moveRight", "zoom" };

	float nextTriggerTime;

	private float triggerTimeOut = 4;
	private float triggerTimeOutRange = 2;
	private Animator anim;

	void Start () 
	{
		anim = this.GetComponent<Animator>();
		// Clamping the range to the timeout keeps the next interval from going negative.
		triggerTimeOutRange = Mathf.Min(triggerTimeOut, triggerTimeOutRange);
		generateNextTriggerTime();
	}
	
	void generateNextTriggerTime()
	{
		nextTriggerTime = Time.time + triggerTimeOut + Random.Range(-triggerTimeOutRange, triggerTimeOutRange);
	}

	
	void Update () 
	{
		if (Time.time >= nextTriggerTime && triggrs.Length > 0)
		{
			// The int Range excludes its maximum, so every index is valid.
			anim.SetTrigger(triggrs[Random.Range(0, triggrs.Length)]);
			generateNextTriggerTime();
		}
	}
}
