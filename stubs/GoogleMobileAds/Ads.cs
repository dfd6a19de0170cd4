// Stand-in for the AdMob plugin (ad service, not rebuilt): an ad loads a blank placeholder at once,
// a shown interstitial is closed by the player at once, and the banner writes log lines.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("ads: initialized " + appId);
        }
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public sealed class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        /// <summary>
        /// This stub never raises it, so a load never fails, unlike the plugin, which raises it
        /// when no ad can be served.
        /// </summary>
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private readonly string _adUnitIdM;
        private bool _loadedM;

        public InterstitialAd(string adUnitId)
        {
            _adUnitIdM = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            _loadedM = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return _loadedM;
        }

        public void Show()
        {
            Debug.Log("ads: interstitial " + _adUnitIdM + " shown and closed");
            _loadedM = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            _loadedM = false;
        }
    }

    public sealed class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private readonly string _adUnitIdM;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            // The size and position are ignored here; the plugin lays the banner out by them.
            _adUnitIdM = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("ads: banner " + _adUnitIdM + " shown");
        }

        public void Hide()
        {
            Debug.Log("ads: banner " + _adUnitIdM + " hidden");
        }

        public void Destroy()
        {
            Debug.Log("ads: banner " + _adUnitIdM + " destroyed");
        }
    }
}
