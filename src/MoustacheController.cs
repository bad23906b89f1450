/*
 * Plays one of three animator triggers, chosen at random, at intervals of triggerTimeOut plus or
 * minus triggerTimeOutRange. removeMoustache destroys the whole game object.
 */
using UnityEngine;

public class MoustacheController : MonoBehaviour
{
    string[] triggrs = { "shake", "streach", "turn" };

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
		// Example: a timeout of 4 and a range of 2 set the next trigger 2 to 6 seconds from now.
		nextTriggerTime = Time.time + triggerTimeOut + Random.Range(-triggerTimeOutRange, triggerTimeOutRange);
	}

	
	void Update () 
	{
		if (Time.time >= nextTriggerTime && triggrs.Length > 0)
		{
			anim.SetTrigger(triggrs[Random.Range(0, triggrs.Length)]);
			generateNextTriggerTime();
		}
	}

    public void init(MovableBlockController block)
    {

    }

    public void removeMoustache()
    {
        Destroy(this.gameObject);
    }
}
