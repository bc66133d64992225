/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded video behind request and show
 * calls that AdsManager drives. Each Request method creates and subscribes one ad object only
 * while its field is null, then loads it with a request from CreateAdRequest. Load failures detach
 * or destroy the object and null the field, so the next Request call starts clean. Closing an
 * interstitial or rewarded video discards it and requests a fresh one. Rewarded events are
 * forwarded to AdsManager's static delegates, and the banner reads AdsManager.isShowBanner when it
 * loads to decide whether to appear. AdsManager calls Awake before any request.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsAdMob
{
	/// <summary>
	/// Null until RequestBanner runs, and set back to null after a failed load so another request
	/// can create a new view.
	/// </summary>
	public BannerView bannerView;

	/// <summary>
	/// At most one interstitial exists at a time; null means none was requested yet, or the last
	/// one failed or was closed.
	/// </summary>
	public InterstitialAd interstitial;

	/// <summary>
	/// Holds the SDK's shared rewarded singleton, so a non-null value also means this class's
	/// handlers are attached to it.
	/// </summary>
	public RewardBasedVideoAd rewardBasedVideo;

	public void Awake()
	{
		// Asks the SDK to pause the app on iOS while a full-screen ad is on screen.
		MobileAds.SetiOSAppPauseOnBackground(true);
		MobileAds.Initialize(Config.ADMOB_ID_APP);
	}

	public void RequestRewardBasedVideo()
	{
		// The singleton keeps its subscribers, so without this guard a second call would attach
		// every handler again and each event would fire twice.
		if (this.rewardBasedVideo != null)
		{
			return;
		}
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;
		this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
		// The outcome arrives later through OnAdLoaded or OnAdFailedToLoad, not from this call.
		this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), Config.ADMOB_REWARD);
	}

	private AdRequest CreateAdRequest()
	{
		// A test device is added only when MODE_TEST is 1 and the native helper returns a
		// non-empty id; otherwise a plain request is built.
		if (Config.MODE_TEST == 1)
		{
			string deviceTestAdmob = GameHelper.GetDeviceTestAdmob();
			if (deviceTestAdmob.Length > 0)
			{
				Debug.Log("=====IdTest Admob: " + deviceTestAdmob);
				return new AdRequest.Builder().AddTestDevice(deviceTestAdmob).Build();
			}
		}
		return new AdRequest.Builder().Build();
	}

	public bool ShowRewardBasedVideo()
	{
		// When nothing is loaded yet, it starts a request and returns false so AdsManager can try
		// another network. If an instance already exists and is still loading, the request call
		// returns at once.
		if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
		{
			this.rewardBasedVideo.Show();
			return true;
		}
		this.RequestRewardBasedVideo();
		return false;
	}

	public void RequestBanner()
	{
		if (this.bannerView != null)
		{
			return;
		}
		// A standard-size banner anchored to the bottom of the screen; whether it is visible is
		// decided in HandleAdLoaded.
		this.bannerView = new BannerView(Config.ADMOB_BANNER, AdSize.Banner, AdPosition.Bottom);
		this.bannerView.OnAdLoaded += this.HandleAdLoaded;
		this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		this.bannerView.OnAdOpening += this.HandleAdOpened;
		this.bannerView.OnAdClosed += this.HandleAdClosed;
		this.bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
		this.bannerView.LoadAd(this.CreateAdRequest());
	}

	public void HideBanner()
	{
		if (this.bannerView != null)
		{
			this.bannerView.Hide();
		}
	}

	/// <summary>
	/// Returns true whenever a view object exists, even if it has not finished loading; AdsManager
	/// falls back to requesting only on false.
	/// </summary>
	public bool ShowBanner()
	{
		if (this.bannerView != null)
		{
			this.bannerView.Show();
			return true;
		}
		return false;
	}

	public void DestroyBanner()
	{
		this.bannerView.Destroy();
	}

	public void RequestInterstitial()
	{
		if (this.interstitial != null)
		{
			return;
		}
		this.interstitial = new InterstitialAd(Config.ADMOB_FULL);
		this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
		this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
		this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;
		this.interstitial.LoadAd(this.CreateAdRequest());
	}

	public bool ShowInterstitial()
	{
		// Same pattern as the rewarded video: show only a loaded ad, otherwise request one and
		// report false.
		if (this.interstitial != null && this.interstitial.IsLoaded())
		{
			this.interstitial.Show();
			return true;
		}
		this.RequestInterstitial();
		return false;
	}

	public void DestroyInterstitial()
	{
		this.interstitial.Destroy();
	}

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
	}

	/// <summary>
	/// Detaching every handler before nulling the field lets a later RequestRewardBasedVideo attach
	/// exactly one set again. No retry happens here; the next show attempt triggers the request.
	/// </summary>
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
		this.rewardBasedVideo = null;
	}

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		// The null check is needed because the game may not have assigned a listener.
		if (AdsManager.OnStartBasedVideo != null)
		{
			AdsManager.OnStartBasedVideo();
		}
	}

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		// The game is told the video closed before the instance is dropped and the next one is
		// requested, so the following show finds a fresh load.
		if (AdsManager.OnCloseBasedVideo != null)
		{
			AdsManager.OnCloseBasedVideo();
		}
		this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
		this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
		this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
		this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
		this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
		this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
		this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
		this.rewardBasedVideo = null;
		this.RequestRewardBasedVideo();
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		// The reward is granted from this event, which is separate from closing, so closing early
		// without this event gives no reward.
		if (AdsManager.OnRewardBasedVideo != null)
		{
			AdsManager.OnRewardBasedVideo();
		}
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
	}

	public void HandleAdLoaded(object sender, EventArgs args)
	{
		// The banner loads asynchronously, so its visibility is chosen from the manager's current
		// flag at load time; a HideBanner call made before the load finished still leaves it
		// hidden.
		if (Singleton<AdsManager>.Instance.isShowBanner)
		{
			this.bannerView.Show();
		}
		else
		{
			this.bannerView.Hide();
		}
	}

	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// The failed view is destroyed and forgotten so RequestBanner can build a new one.
		this.bannerView.Destroy();
		this.bannerView = null;
	}

	public void HandleAdOpened(object sender, EventArgs args)
	{
	}

	public void HandleAdClosed(object sender, EventArgs args)
	{
	}

	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
	}

	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// Nulling the field lets RequestInterstitial create a replacement on the next show
		// attempt.
		this.interstitial.Destroy();
		this.interstitial = null;
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		// Interstitial objects are used once: after closing, the old one is destroyed and the next
		// one starts loading at once.
		this.interstitial.Destroy();
		this.interstitial = null;
		this.RequestInterstitial();
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
	}
}
