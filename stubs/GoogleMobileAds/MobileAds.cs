// Stand-in for Google's mobile ads SDK (GoogleMobileAds.Api), written for this project's build:
// no network. An ad with a non-empty unit id loads at once, and a shown ad is watched to the end.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Stand-in API: the app ids the game initialised the SDK with, in order.
        public static readonly List<string> Initialized = new List<string>();

        public static void Initialize(string appId) { Initialized.Add(appId); }
    }

    public class AdRequest
    {
        public readonly List<string> TestDevices = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.TestDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build() { return request; }
        }
    }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        // Stand-in API: forgets the shared object and its handlers (tests start afresh).
        public static void ResetInstance() { instance = null; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// OnAdLoaded or OnAdFailedToLoad is raised inside this call, before LoadAd returns,
        /// whereas the Google Mobile Ads SDK returns at once and raises them later, when the
        /// request completes.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Only OnAdClosed is declared, and Show raises it straight away; the SDK's InterstitialAd also
    /// has load, load-failure and opening events, and none of them exist here.
    /// </summary>
    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            if (destroyed || string.IsNullOrEmpty(adUnitId)) return;
            loaded = true;
        }

        public bool IsLoaded() { return loaded && !destroyed; }

        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
