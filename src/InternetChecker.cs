using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// This class is used to check if the device has access to the Internet
/// It is necessary, because in some cases (for example when the internet access is through Modem)
/// The Application.internetReachibilty proerty might return the wrong value.
/// Also this class might be useful it it is necessary to check if connection to the internet wasn't dropped during the applicaton running
/// </summary>
public class InternetChecker : MonoBehaviour {

	/// <summary>
	/// Default empty handlers let Invoke be called without a null check.
	/// </summary>
	public event EventHandler<EventArgs> OnInternetAvaliable = (a, b) => {};
	public event EventHandler<EventArgs> OnInternetNotAvaliable = (a, b) => {};

	private const bool allowCarrierDataNetwork = false;
	private const string pingAddress = "8.8.8.8"; // Google Public DNS server
	private const float  waitingTime = 2.0f;

	private Ping ping;
	private float lastCheckTime;

	public static bool internelAvaliable {
		get;
		private set;
	}

	public static InternetChecker instance {
		get { return GameObject.Find ("_GM").GetComponent<InternetChecker> (); }
	}
		
	public void Start() {
	}

	private void OnDestroy() {
	}

	private bool checkInternerPossibility() {
		switch (Application.internetReachability) {
      		case NetworkReachability.ReachableViaLocalAreaNetwork:
       			return true;
    		case NetworkReachability.ReachableViaCarrierDataNetwork:
       			return allowCarrierDataNetwork;
			case NetworkReachability.NotReachable:
			default:
				return false;
		}
	}

	public void Update() {
		// Every 2 seconds: a pending ping is resolved (done means reachable, still pending means
		// not), otherwise a new one is sent. Each result therefore takes two intervals.
		if (lastCheckTime + waitingTime < Time.time) {
			if (ping != null) {
				if (ping.isDone) {
					InternetAvailable ();
				} else {
					ping.DestroyPing ();
					InternetIsNotAvailable ();
				}
				ping = null;
			} else {
				if (checkInternerPossibility ()) {
					sendPing ();
				} else {
					InternetIsNotAvailable ();
				}
			}
			// Events fire only on a change of state; the static flag starts false, so the first
			// failure raises no event.
			lastCheckTime = Time.time;
		}
	}
		
	private void sendPing() {
		ping = new Ping (pingAddress);
	}

	private void InternetIsNotAvailable () {
		if (internelAvaliable) {
			Debug.Log ("Internet isn't avaliable now");
			internelAvaliable = false;
			OnInternetNotAvaliable.Invoke (this, new EventArgs());
		}
	}

	private void InternetAvailable () {
		if (!internelAvaliable) {
			Debug.Log ("Internet is avaliable now");
			internelAvaliable = true;
			OnInternetAvaliable.Invoke (this, new EventArgs());
		}
	}
}
