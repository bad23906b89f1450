/*
 * Manages a common interstitial ad and a skip-level one, kept in static fields so they survive
 * scene reloads. A request does nothing while an ad object exists, and a load failure clears the
 * field so the next request starts over. ShowInterstitial either shows the common ad, whose close
 * runs the pending handler, or runs that handler at once. The common ad waits initDelay seconds
 * after the first show request and showPreriod seconds after each close.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class InterstitialAdPlugin : MonoBehaviour
{
	
	static volatile InterstitialAd interstitial = null;
	static volatile InterstitialAd interstitialSkipLevel = null;
	static volatile EventHandler<EventArgs> closingHandler = null; 
	static volatile float nextTimeToShowInterstitial = 0;

	public float showPreriod = 30; // in seconds
	public float initDelay = 90; // in seconds

	private string ID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	private string SKIP_LEVEL_ID = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

	void  Start ()
	{
	}

	void Update ()
	{
	
	}

	void OnApplicationQuit() {
		if (interstitial != null) {
			interstitial.Destroy ();
			interstitial = null;
			closingHandler = null;
		}
		if (interstitialSkipLevel != null) {
			interstitialSkipLevel.Destroy ();
			interstitialSkipLevel = null;
		}
	}

	public bool IsSkipLevelLoaded() {
		return (interstitialSkipLevel != null && interstitialSkipLevel.IsLoaded ());
	}

	public bool IsLoaded() {
		return (interstitial != null && interstitial.IsLoaded ());
	}

	public void ShowInterstitialAndLoadNextLevel ()
	{
		ShowInterstitial (new EventHandler<EventArgs> (LoadNextLevelHandler));
	}

	public void ShowInterstitialAndRestartLevel ()
	{
		ShowInterstitial (new EventHandler<EventArgs> (RestartLevelLevelHandler));
	}

	/// <summary>
	/// Callers check IsSkipLevelLoaded first. Clearing the field lets the next
	/// RequestSkipLevelInterstitial create a fresh ad.
	/// </summary>
	public void ShowSkipLevelInterstitial() {
		interstitialSkipLevel.Show ();
		interstitialSkipLevel = null;
	}

	public void ShowInterstitial(EventHandler<EventArgs> closingHandler)
	{
		// The delay starts at the first show request: a first call at 10 s blocks ads until 100 s.
		if (nextTimeToShowInterstitial == 0) {
			nextTimeToShowInterstitial = Time.realtimeSinceStartup + initDelay;
		}
		InterstitialAdPlugin.closingHandler = closingHandler;
		if (this.IsLoaded() && nextTimeToShowInterstitial < Time.realtimeSinceStartup) {
			interstitial.Show ();
			interstitial = null;
		} else {
			if (!this.IsLoaded ()) {
				this.RequestInterstitial ();
			}
			// Without an ad, the handler runs immediately so restart or next level still happens.
			closingHandler (null, null);
			MonoBehaviour.print ("Interstitial is not ready yet.");
		}
	}

	public void RequestInterstitial ()
	{
		if (interstitial != null) {
			return;
		}
		interstitial = new InterstitialAd (ID);
		interstitial.AdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
			interstitial = null;
		};
		interstitial.AdClosing += this.CommonInterstitialClosingHandler;
		interstitial.LoadAd (this.createAdRequest ());
	}

	public void RequestSkipLevelInterstitial ()
	{
		if (interstitialSkipLevel != null) {
			return;
		}
		interstitialSkipLevel = new InterstitialAd (SKIP_LEVEL_ID);
		interstitialSkipLevel.AdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {
			interstitialSkipLevel = null;
		};
		interstitialSkipLevel.AdClosing += this.SkipLevelInterstitialClosingHandler;
		interstitialSkipLevel.LoadAd (this.createAdRequest ());
	}

	private AdRequest createAdRequest() {
		return new AdRequest.Builder ().AddTestDevice("SIMULATOR").Build ();
	}

	void SkipLevelInterstitialClosingHandler (object sender, EventArgs args) {
		GmController.instance.skipLevel ();
	}


	/// <summary>
	/// Restarts the cooldown, then runs the stored handler.
	/// </summary>
	void CommonInterstitialClosingHandler (object sender, EventArgs args) {
		nextTimeToShowInterstitial = Time.realtimeSinceStartup + showPreriod;
		closingHandler (sender, args);
	}

	void LoadNextLevelHandler (object sender, EventArgs args)
	{
		MadLevelManager.MadLevel.LoadNext (MadLevelManager.MadLevel.Type.Level);
		MonoBehaviour.print ("HandleInterstitialClosing event received");
	}

	void RestartLevelLevelHandler (object sender, EventArgs args)
	{
		MadLevelManager.MadLevel.ReloadCurrent ();
		MonoBehaviour.print ("HandleInterstitialClosing event received");
	}
}
