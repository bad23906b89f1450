/*
 * Runs the Facebook share flow that awards a present. It initializes the SDK if needed, logs in
 * with publish permission unless a session already exists, and shares a store link. The share
 * callback logs the outcome to Google Analytics, and on success it opens the duck present and
 * shows the result dialog.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections.Generic;

public class GiftController : MonoBehaviour {

	public void giveMeGift() {
		giveMeGiftFromFB();
	}

	private void giveMeGiftFromFB() {

		if (!FB.IsInitialized)
		{
			// Initialize the Facebook SDK
			FB.Init(InitCallback, null);
		}
		else
		{
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
			login();
		}
	}

	private void login() {
		if(!FB.IsLoggedIn) {
			List<string> permissions = new List<string>();
			permissions.Add("publish_actions");
			FB.LogInWithPublishPermissions(permissions, AuthCallback );
		}
		else {
			// A session already exists, so this goes straight to sharing; AuthCallback ignores the
			// null result.
			AuthCallback(null);
		}
	}

	private void AuthCallback (ILoginResult result) {
		if (FB.IsLoggedIn) {
			shareLinkToFB();
		}
	}

	private void shareLinkToFB() {
		FB.ShareLink(
			new Uri(Utils.GOOGLE_PLAY_URL),
			string.Empty,
			string.Empty,
			new Uri(Utils.IMAGE_URL),
			ShareCallback
		);
	}

	private void InitCallback ()
	{
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp();
			login();
		} else {
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	
	private void ShareCallback (IShareResult result) {
		// The dialog is hidden for any share that was not cancelled, even one that reported an
		// error. Only a share that was neither cancelled nor failed grants the gift.
		if(!result.Cancelled) {
			GmController.instance.hidePresentDialog();
		}

		GoogleAnalyticsV3 googleAnalytics = GameObject.Find("GoogleAnalytics" ).GetComponent<GoogleAnalyticsV3>();
		if (result.Cancelled || !String.IsNullOrEmpty(result.Error)) {
			Debug.Log("ShareLink Error: "+result.Error);
			googleAnalytics.LogEvent("Gift", "Refused", "", 0);
		} else {
			googleAnalytics.LogEvent("Gift", "Received", "", 0);
			receivedGift();
		}
	}

	private void receivedGift () {
		PresentManager.instance.openDuck();
		PresentManager.instance.initDuck();
		GmController.instance.showPresentResultDialog();
	}
}
