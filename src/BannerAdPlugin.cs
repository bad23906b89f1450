/*
 * Wraps one AdMob banner for a Unity object. RequestBanner builds a smart-size banner at the given
 * screen position, subscribes this class's handlers to its lifecycle events and starts a load with
 * a new request. createAdRequest clears the loaded flag and HandleAdLoaded sets it again and shows
 * the banner, so IsLoaded is true only after the latest request has loaded. StopBanner and
 * OnDestroy hide or destroy the current banner, and the other handlers only log.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class BannerAdPlugin : MonoBehaviour
{
    private BannerView bannerView;
    /// <summary>
    /// Written by the ad event handlers and read through IsLoaded.
    /// </summary>
    private volatile bool isLoaded;

    public string ID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // The banner exists only after RequestBanner has run, so destroy is skipped otherwise.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    public BannerView Banner
    {
        get
        {
            return this.bannerView;
        }
    }

    public void StopBanner()
    {
        if (this.bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
        }
    }
    public bool IsLoaded
    {
        get
        {
            return this.isLoaded;
        }
    }

    public void RequestBanner(AdPosition position)
    {
        // Each call creates a new BannerView with the current ID and replaces the field.
        this.bannerView = new BannerView(this.ID, AdSize.SmartBanner, position);

        // Register for ad events.
        this.bannerView.AdLoaded += this.HandleAdLoaded;
        this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.AdOpened += this.HandleAdOpened;
        this.bannerView.AdClosing += this.HandleAdClosing;
        this.bannerView.AdClosed += this.HandleAdClosed;
        this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;

        // Request a banner ad.

        this.bannerView.LoadAd(this.createAdRequest());
    }
    private AdRequest createAdRequest()
    {
        // Reset while the request is built so that an earlier successful load doesn't count for
        // the new one.
        this.isLoaded = false;
        return new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .Build();
    }

    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        this.isLoaded = true;
        // The banner is shown only once its ad has arrived.
        this.bannerView.Show();
        MonoBehaviour.print("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        this.isLoaded = false;
        MonoBehaviour.print(
            "HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion
}
