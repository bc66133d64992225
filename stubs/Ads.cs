// Stand-ins for the ad networks and the Facebook SDK (namespaces GoogleMobileAds.Api,
// AudienceNetwork, Facebook.Unity, UnityEngine.Advertisements). Plain: a load answers loaded,
// a show plays the ad; callbacks come in the next frame, as the real SDKs' come later, and each
// prints what it shows. AdSettings.noFill and Advertisement.result are the stand-ins' settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public readonly List<string> testDevices = new List<string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build() => request;
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class Reward : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the real call sets whether an iOS app pauses while a full-screen ad
        /// is shown.
        /// </summary>
        public static void SetiOSAppPauseOnBackground(bool pause) { }
        public static void Initialize(string appId) => Engine.Print("AdMob initialised " + appId);
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public bool visible;

        /// <summary>
        /// Unit ID, size and position are ignored here, whereas the real BannerView uses them to
        /// create and place the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            Engine.Print("AdMob banner requested");
            Engine.Later(() => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }

        public void Show()
        {
            visible = true;
            Engine.Print("AdMob banner shown");
        }

        public void Hide() => visible = false;
        public void Destroy() => visible = false;
    }

    /// <summary>What AdMob's full-screen ads share: a load answers loaded, a show plays and closes.</summary>
    public class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        readonly string kind;
        bool loaded;

        internal FullScreenAd(string kind)
        {
            this.kind = kind;
        }

        protected void Load()
        {
            Engine.Print("AdMob " + kind + " requested");
            Engine.Later(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Engine.Print("AdMob " + kind + " shown");
            Engine.Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                Played();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        protected virtual void Played() { }

        public void Destroy() => loaded = false;
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) : base("interstitial") { }

        public void LoadAd(AdRequest request) => Load();
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        internal static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() : base("rewarded video") { }

        public void LoadAd(AdRequest request, string adUnitId) => Load();

        protected override void Played()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
        }
    }
}

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { CUSTOM, TOP, BOTTOM }

    public delegate void FBAdViewBridgeCallback();

    public delegate void FBAdViewBridgeErrorCallback(string error);

    public delegate void FBInterstitialAdBridgeCallback();

    public delegate void FBInterstitialAdBridgeErrorCallback(string error);

    public static class AdSettings
    {
        public static readonly List<string> testDevices = new List<string>();

        /// <summary>Setting: every load fails with "No fill" while true.</summary>
        public static bool noFill;

        public static void AddTestDevice(string deviceID) => testDevices.Add(deviceID);

        // A load answers in the next frame: loaded, or "No fill" while noFill is set.
        internal static void Load(string what, Action loaded, Action<string> failed)
        {
            Engine.Print("Audience Network " + what + " requested");
            bool fail = noFill;
            Engine.Later(() =>
            {
                if (fail)
                {
                    failed?.Invoke("No fill");
                }
                else
                {
                    loaded?.Invoke();
                }
            });
        }
    }

    public class AdView : IDisposable
    {
        public FBAdViewBridgeCallback AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
        public FBAdViewBridgeErrorCallback AdViewDidFailWithError;
        public bool visible;

        public AdView(string placementId, AdSize size) { }

        public void Register(GameObject gameObject) { }

        public void LoadAd() => AdSettings.Load("banner", () => AdViewDidLoad?.Invoke(), e => AdViewDidFailWithError?.Invoke(e));

        /// <summary>
        /// The position is ignored and the log always says bottom; the real AdView places the
        /// banner at the given position.
        /// </summary>
        public bool Show(AdPosition position)
        {
            visible = true;
            Engine.Print("Audience Network banner shown at the bottom");
            return true;
        }

        /// <summary>Places the banner at a y in pixels: far below the screen hides it.</summary>
        public bool Show(double y)
        {
            visible = y < Screen.height;
            return true;
        }

        public void Dispose() => visible = false;

        public static implicit operator bool(AdView adView) => adView != null;
    }

    public class InterstitialAd : IDisposable
    {
        public FBInterstitialAdBridgeCallback InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose;
        public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId) { }

        public void Register(GameObject gameObject) { }

        public void LoadAd() => AdSettings.Load("interstitial", () => InterstitialAdDidLoad?.Invoke(), e => InterstitialAdDidFailWithError?.Invoke(e));

        public bool Show()
        {
            Engine.Print("Audience Network interstitial shown");
            Engine.Later(() => InterstitialAdDidClose?.Invoke());
            return true;
        }

        public void Dispose() { }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        /// <summary>
        /// onHideUnity and authResponse are ignored, and no init ever fails here.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Engine.Later(() =>
            {
                IsInitialized = true;
                Engine.Print("Facebook SDK initialised");
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() => Engine.Print("Facebook app activated");
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; internal set; }
        /// <summary>
        /// Fixed at true here; the real property is false on platforms Unity Ads does not support.
        /// </summary>
        public static bool isSupported => true;

        /// <summary>Setting: how the player leaves the next ad.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Engine.Print("Unity Ads initialised " + gameId);
        }

        /// <summary>
        /// The placement is ignored: any placement reads ready once initialised, while the real
        /// check reports whether that placement has an ad ready.
        /// </summary>
        public static bool IsReady(string placementId) => isInitialized;

        public static void Show() => Show(null, null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Print("Unity Ads shown " + placementId);
            var r = result;
            Engine.Later(() => showOptions?.resultCallback?.Invoke(r));
        }
    }
}
