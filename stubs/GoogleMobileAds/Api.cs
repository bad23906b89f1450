// Stand-in for the ad service (GoogleMobileAds.Api): every request loads, showing and hiding print a
// line, and a shown interstitial is closed at once, as a player closes it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdPosition position;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        /// <summary>
        /// Raises AdLoaded synchronously and never AdFailedToLoad; the real SDK requests an ad over
        /// the network and raises its events later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            if (AdLoaded != null) {
                AdLoaded(this, EventArgs.Empty);
            }
        }

        public void Show() { Debug.Log("[ad] banner shown at " + position); }
        public void Hide() { Debug.Log("[ad] banner hidden"); }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosing;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Raises AdClosing at once, as if the player closed the ad; the real ad stays up until
        /// dismissed.
        /// </summary>
        public void Show()
        {
            Debug.Log("[ad] interstitial shown");
            loaded = false;
            if (AdClosing != null) {
                AdClosing(this, EventArgs.Empty);
            }
        }

        public void Destroy() { loaded = false; }
    }
}
